// The host: builds the boot scene's objects (what the engine would load from the scene), starts
// them, runs frames, and hands each line typed on stdin to the in-game developer console.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] _args)
	{
		BootScene.Load();
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		while (!Engine.HasQuit)
		{
			Engine.Step();
			while (lines.TryTake(out string line))
				DeveloperConsole.Instance.Execute(line);
			if (lines.IsCompleted && lines.Count == 0)
			{
				Engine.Run(60);
				break;
			}
		}
	}
}
