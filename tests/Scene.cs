using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads the main scene as the game's start does, in a fresh persistent folder (a first install).
public static class Scene
{
	/// <summary>
	/// Returns the new persistent folder, so a test can look for the files the game writes there.
	/// </summary>
	public static string Load(Action beforeLoad = null, int frames = 3)
	{
		// Runs before the new folder is set, so the previous scene's queued work still finishes
		// against its own folder.
		Reset();
		// The game's uploads go to this machine only: a port where nothing listens, unless a test starts the backend stand-in
		if (Environment.GetEnvironmentVariable("SKI_BACKEND_ADDRESS") == null)
			Environment.SetEnvironmentVariable("SKI_BACKEND_ADDRESS", "127.0.0.1:1");
		string dir = Path.Combine(Path.GetTempPath(), "ski-test-" + Guid.NewGuid().ToString("N"));
		EngineHost.PersistentDataPath = dir;
		// Runs after the folder is set and before the scene loads, so files and prefs it writes
		// are in place when the scene starts.
		if (beforeLoad != null) beforeLoad();
		EngineHost.LoadScene(MainScene.Build);
		EngineHost.RunFrames(frames);
		return dir;
	}

	// Ends the scene once its worker tasks are done, so that none reaches into the next one
	public static void Reset()
	{
		WaitForWorker();
		EngineHost.Reset();
	}

	// Waits for what ThreadingUtils' background queue holds so far
	public static void WaitForWorker()
	{
		((Task)typeof(ThreadingUtils).GetField("_backgroundQueue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Wait();
	}

	// A copy of the log: worker threads may log while a test reads it
	public static List<string> Log
	{
		// The same lock guards the copy.
		get { lock (EngineHost.Log) return new List<string>(EngineHost.Log); }
	}

	public static void NoExceptions()
	{
		// The message lists every recorded exception, one per line.
		lock (EngineHost.Exceptions) Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions));
	}
}
