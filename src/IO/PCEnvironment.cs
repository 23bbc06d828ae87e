using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace IO
{
	// The machine the game was started on: its launch arguments.
	public static class PCEnvironment
	{
		public static class Arguments
		{
			// KEY=VALUE settings, read once: the lines of the input file beside the game's data, then
			// the KEY=VALUE launch arguments, which win over the file. Keys ignore case.
			public static class InputFile
			{
				public static string FILE_NAME = "arguments.txt";

				private static Dictionary<string, string> gValues;

				public static Dictionary<string, string> GetAll()
				{
					if (gValues == null)
					{
						gValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						string path = Path.Combine(Application.dataPath, FILE_NAME);
						if (File.Exists(path))
						{
							Read(File.ReadAllLines(path));
						}
						Read(Environment.GetCommandLineArgs());
					}
					return gValues;
				}

				public static string Get(string _key)
				{
					string value;
					return GetAll().TryGetValue(_key, out value) ? value : null;
				}

				private static void Read(string[] _lines)
				{
					foreach (string line in _lines)
					{
						int split = line.IndexOf('=');
						if (split > 0)
						{
							gValues[line.Substring(0, split).Trim().TrimStart('-')] = line.Substring(split + 1).Trim();
						}
					}
				}
			}
		}
	}
}
