using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using ServicesApi;
using Steamworks;
using UnityEngine;
using VELRALIA;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test boots the scene afresh, as the host does, in a persistent-data folder of its own, with
// the services stand-in on 127.0.0.1 named in APIENDPOINT.
public abstract class GameTests : IDisposable
{
	protected readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTests()
	{
		Engine.Reset();
		FreshProcess();
		Engine.PersistentDataPath = m_DataPath;
		Engine.ThrowExceptions = true;
		ServicesApiServer.BugReports.Clear();
		ServicesApiServer.SubmittedStatistics.Clear();
		Program.StartServices();
	}

	protected void Boot(int _frames = 5)
	{
		BootScene.Load();
		Engine.Run(_frames);
	}

	// A new process: the platform, the databases, the title and the web server start as they do at launch.
	protected static void FreshProcess()
	{
		const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
		typeof(PublishPlatform).GetField("gInstance", flags).SetValue(null, null);
		DML.CloseAllConnections();
		((HashSet<DML.DBID>)typeof(DML).GetField("gBuilt", flags).GetValue(null)).Clear();
		typeof(MigrationAssistant).GetProperty("CheckComplete").SetValue(null, false);
		uiStartGame.m_CloudCallbackResponse = null;
		uiStartGame.gIsFirstTime = true;
		FieldInfo web = typeof(IO.WebServer.MonoWebServer).GetField("_listener", flags);
		if (web.GetValue(null) is HttpListener { IsListening: false })
			web.SetValue(null, null);
	}

	public virtual void Dispose()
	{
		ServicesApiServer.Stop();
		SteamManager.Initialized = false;
		Engine.Reset();
		FreshProcess();
		if (Directory.Exists(m_DataPath))
			Directory.Delete(m_DataPath, true);
	}
}
