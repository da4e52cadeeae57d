// Test helper: every test starts a fresh engine with its own data folder and runs the player loop.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameRun : IDisposable
{
	protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "melnoro-tests-" + Guid.NewGuid().ToString("N"));

	protected GameRun()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataFolder);
		Engine.Reset();
	}

	protected static void Frames(int count) { Engine.Frames(count); }

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
	}
}
