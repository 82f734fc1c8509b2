using System.Collections;

namespace Assemblies.General
{
	/// <summary>
	/// Summary description for LoadedTextFile.
	/// </summary>
	public class LoadedTextFile
		: Assemblies.General.LoadedClass
	{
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
