using System;
using System.IO;

// File helpers shared by the saves, the player database and the bug reports.
public static class FileSystemHelper
{
	public static readonly string DS = Path.DirectorySeparatorChar.ToString();

	public static bool FileOrDirectoryExists(string _path)
	{
		return File.Exists(_path) || Directory.Exists(_path);
	}

	public static void CreateFolder(string _path)
	{
		Directory.CreateDirectory(_path);
	}

	// Creates the folder when missing and replaces any file already there.
	public static void PutFile(string _path, string _content)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(_path));
		File.WriteAllText(_path, _content);
	}

	// Opened for sharing, so a log that is still being written can be read too.
	public static string GetFileAsBase64(string _path)
	{
		using (FileStream stream = new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
		using (MemoryStream memory = new MemoryStream())
		{
			stream.CopyTo(memory);
			return Convert.ToBase64String(memory.ToArray());
		}
	}
}
