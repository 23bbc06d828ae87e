// The host: builds the boot scene's objects (what the engine would load from the scene), starts
// them, runs frames in real time, and hands each line typed on stdin to the in-game developer
// console. The services API is the local stand-in unless APIENDPOINT is given.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] _args)
	{
		if (IO.PCEnvironment.Arguments.InputFile.Get("APIENDPOINT") == null)
			StartServices();
		BootScene.Load();
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		// Frames are paced to real time.
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int frame = 1; !Engine.HasQuit; frame++)
		{
			Engine.Step();
			Thread.Sleep(Math.Max(0, (int)(frame * Engine.FixedStep * 1000 - clock.ElapsedMilliseconds)));
			while (lines.TryTake(out string line))
				DeveloperConsole.Instance.Execute(line);
			if (lines.IsCompleted && lines.Count == 0)
			{
				Engine.Run(60);
				break;
			}
		}
	}

	// Starts the services stand-in on a free 127.0.0.1 port and points APIENDPOINT at it.
	public static string StartServices(string _dataFile = null)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return IO.PCEnvironment.Arguments.InputFile.GetAll()["APIENDPOINT"] = ServicesApi.ServicesApiServer.Start(port, _dataFile);
	}
}
