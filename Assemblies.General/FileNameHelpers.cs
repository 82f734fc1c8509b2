using System;

namespace Assemblies.General
{
	/// <summary>
	/// FileNameHelpers is a collection of functions to manipulate file names.
	/// </summary>
	public class FileNameHelpers
	{
		/// <summary>
		/// GetFileName returns the file name of a path.
		/// </summary>
		public static string GetFileName(string psPath)
		{
			string sReturnValue;
			int nBackslashIndex = psPath.LastIndexOf('\\');

			// Only '\\' counts as a separator, so '/' stays in the name. "C:\\dir\\a.txt" gives
			// "a.txt", and "C:\\dir\\" gives "".
			if (nBackslashIndex < 0)
				sReturnValue = psPath;
			else if (nBackslashIndex < psPath.Length - 1)
				sReturnValue = psPath.Substring(nBackslashIndex + 1);
			else
				sReturnValue = "";

			return sReturnValue;
		}

		/// <summary>
		/// GetFileTitle returns the title (the part following '\\' and preceeding '.') 
		/// of a path.
		/// </summary>
		public static string GetFileTitle(string psPath)
		{
			string sFileName = null, sReturnValue;
			int nDotIndex;

			sFileName = GetFileName(psPath);
			// The dot is searched only in the file name, so dots in directories are ignored.
			// "a.tar.gz" gives "a.tar", and ".profile" gives "".
			nDotIndex = sFileName.LastIndexOf('.');

			if (nDotIndex < 0)
				sReturnValue = sFileName;
			else
				sReturnValue = sFileName.Substring(0, nDotIndex);

			return sReturnValue;
		}

		/// <summary>
		/// GetFileDirectory returns the directory (the part preceeding the file name)
		/// of a path.
		/// </summary>
		public static string GetFileDirectory(string psPath)
		{
			string sReturnValue;
			int nBackslashIndex = psPath.LastIndexOf('\\');

			// The trailing backslash is dropped: "C:\\dir\\a.txt" gives "C:\\dir", and "C:\\a.txt"
			// gives "C:".
			if (nBackslashIndex < 0)
				sReturnValue = "";
			else
				sReturnValue = psPath.Substring(0, nBackslashIndex);

			return sReturnValue;
		}

		/// <summary>
		/// GetFileExtension returns the extension (the part following '.') of a path.
		/// </summary>
		public static string GetFileExtension(string psPath)
		{
			int nDotIndex;
			string sFileName = null, sReturnValue;

			sFileName = GetFileName(psPath);

			nDotIndex = sFileName.LastIndexOf('.');
			// A trailing dot means no extension: "a." gives "", and "a.tar.gz" gives "gz".
			if (nDotIndex < 0)
				sReturnValue = "";
			else if (nDotIndex == sFileName.Length - 1)
				sReturnValue = "";
			else
				sReturnValue = sFileName.Substring(nDotIndex + 1, sFileName.Length - (nDotIndex + 1));

			return sReturnValue;
		}

		/// <summary>
		/// Since all of its other methods are class methods, the only reason to instantiate
		/// FileNameHelpers would be to access its other methods.
		/// </summary>
		private FileNameHelpers() { }
	}
}
