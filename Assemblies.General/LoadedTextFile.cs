using System.Collections;
using System.IO;

namespace Assemblies.General
{
	/// <summary>
	/// Summary description for LoadedTextFile.
	/// </summary>
	public class LoadedTextFile
		: Assemblies.General.LoadedClass
	{
		public LoadedTextFile()
		{
			m_apsLines = new ArrayList();
		}
		/// <summary>
		/// Reads the lines of psPath; a file that cannot be read throws and leaves Loaded false.
		/// </summary>
		public void Load( string psPath )
		{
			m_apsLines = new ArrayList( File.ReadAllLines( psPath ) );
			m_fLoaded = true;
		}
		/// <summary>
		/// Other .NET languages see this indexer as a property named Line. An index out of range
		/// throws.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName( "Line" )]
		public string this[ int nIndex ]
		{
			get
			{
				return (string)m_apsLines[ nIndex ];
			}
		}
		public int LineCount
		{
			get
			{
				return m_apsLines.Count;
			}
		}
		private ArrayList m_apsLines;
	}
}
