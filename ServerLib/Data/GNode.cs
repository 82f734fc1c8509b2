using System;

namespace ServerLib.Data
{
	/// <summary>
	/// A node of the backed-up tree, handed in to be restored: Identifier is the file's name on the
	/// partner, Path is where the file is written.
	/// </summary>
	public class GNode
	{
		private string path;
		private string identifier;
		public string Path
		{
			get{ return path; }
			set{ path = value; }
		}
		public string Identifier
		{
			get{ return identifier; }
			set{ identifier = value; }
		}
	}
}
