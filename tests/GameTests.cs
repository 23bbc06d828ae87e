using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test boots the scene afresh, as the host does, in a persistent-data folder of its own.
public abstract class GameTests : IDisposable
{
	protected readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTests()
	{
		Engine.Reset();
		Engine.PersistentDataPath = m_DataPath;
		Engine.ThrowExceptions = true;
	}

	protected void Boot(int _frames = 5)
	{
		BootScene.Load();
		Engine.Run(_frames);
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(m_DataPath))
			Directory.Delete(m_DataPath, true);
	}
}
