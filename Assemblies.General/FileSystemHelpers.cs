using System;
using System.IO;

namespace Assemblies.General
{
	/// <summary>
	/// FileSystemHelpers is a collection of functions that aid in obtaining information
	/// of drives, directories, and files. 
	/// </summary>
	public class FileSystemHelpers
	{
		/// <summary>
		/// ListFiles wraps the .net class System.IO.Directory. (Boolean)fFiles and (Boolean)fDirectories tell
		/// whether the list should include files (True) or not (False), and whether the list should include
		/// directories (True) or not (False). Both of those flag arguments must contain at least one True value,
		/// otherwise the function will return a null array. The function returns the names of files and directories without 
		/// any path information. The function will return a null array if
		/// the directory doesn't exist or if both fFiles and fDirectories are False.
		/// </summary>
		public static string[] ListFiles(string psDirectory, bool fFiles, bool fDirectories)
		{
			string[] asFiles = null, asDirectories = null;

			// Directory.Exists also returns false for null, empty or malformed paths, so those
			// give null rather than an exception.
			if (!Directory.Exists(psDirectory))
				return null;

			if ((!fFiles) && (!fDirectories))
				return null;

			if (fFiles)
			{
				// The directory can vanish after the Exists check, and then GetFiles throws
				// DirectoryNotFoundException.
				asFiles = Directory.GetFiles(psDirectory);
				StripDirectories(asFiles);
				if (!fDirectories)
					return asFiles;
			}
			if (fDirectories)
			{
				asDirectories = Directory.GetDirectories(psDirectory);
				StripDirectories(asDirectories);
				if (!fFiles)
					return asDirectories;
			}

			// When both flags are set, directories come first and files after them, each as a bare
			// name.
			return (ArrayHelpers.Add(asDirectories, asFiles) as string[]);
		}

		/// <summary>
		/// ListFiles wraps the .net class System.IO.Directory. ListFiles() returns the elements of the directory
		/// that are filtered by psWildcard. As in the other overload of ListFiles(), fFiles and fDirectories 
		/// tell whether to return files and directories. ListFiles() returns null if fFiles and fDirectories
		/// are both False, or if the directory doesn't exist.
		/// </summary>
		public static string[] ListFiles(string psDirectory, string psWildcard, bool fFiles, bool fDirectories)
		{
			string[] asFiles = null, asDirectories = null;

			if (!Directory.Exists(psDirectory))
				return null;
			
			if ((!fFiles) && (!fDirectories))
				return null;
			
			if (fFiles)
			{
				// The same psWildcard filters both files and directories.
				asFiles = Directory.GetFiles(psDirectory, psWildcard);
				StripDirectories(asFiles);
				if (!fDirectories)
					return asFiles;
			}
			if (fDirectories)
			{
				asDirectories = Directory.GetDirectories(psDirectory, psWildcard);
				StripDirectories(asDirectories);
				if (!fFiles)
					return asDirectories;
			}
			
			// Same order as the other overload: matching directories first, then matching files.
			return (ArrayHelpers.Add(asDirectories, asFiles) as string[]);
		}

		/// <summary>
		/// Since all of its other methods are class methods, the only reason to instantiate
		/// FileSystemHelpers would be to access its other methods.
		/// </summary>
		private FileSystemHelpers() { }

		/// <summary>
		/// IsDirectory() returns a boolean value showing whether the argument path (psPath)
		/// is a directory (True) or not (False).
		/// </summary>
		public static bool IsDirectory(string psPath)
		{
			FileInfo pFileInfo = null;
			bool fReturnValue = false;

			pFileInfo = GetFileInfo(psPath);
			if (pFileInfo == null)
				return false;

			// The test reads only the Directory bit of the attribute flags.
			fReturnValue = FlagSet.IsSet((long)pFileInfo.Attributes, (long)FileAttributes.Directory);

			return fReturnValue;
		}

		/// <summary>
		/// StripDirectories() is a helper for ListFiles(). It removes the directories
		/// from an array of filenames, such as returned by the Directory.GetFiles()
		/// and Directory.GetDirectories() .Net methods.
		/// </summary>
		private static void StripDirectories(string[] psFiles)
		{
			int nIndex = 0;
			// Rewrites the caller's array in place, keeping only the part after the last directory
			// separator in each entry.
			for (nIndex = 0; nIndex < psFiles.Length; nIndex++)
			{
				psFiles[nIndex] = Path.GetFileName(psFiles[nIndex]);
			}
		}

		/// <summary>
		/// GetFileInfo returns the FileInfo object for psPath. IF psPath names neither a file
		/// nor a directory, GetFileInfo() returns null.
		/// </summary>
		private static FileInfo GetFileInfo(string psPath)
		{
			FileInfo pFileInfo = null;
			try
			{
				pFileInfo = new FileInfo(psPath);
			}
			catch (FileNotFoundException)
			{
				return null;
			}

			if (!pFileInfo.Exists && !Directory.Exists(psPath))
				return null;

			return pFileInfo;
		}
	}
}
