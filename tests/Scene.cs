using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads the main scene as the game's start does, in a fresh persistent folder (a first install).
public static class Scene
{
	public static string Load(Action beforeLoad = null, int frames = 3)
	{
		EngineHost.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "ski-test-" + Guid.NewGuid().ToString("N"));
		EngineHost.PersistentDataPath = dir;
		if (beforeLoad != null) beforeLoad();
		EngineHost.LoadScene(MainScene.Build);
		EngineHost.RunFrames(frames);
		return dir;
	}

	public static void NoExceptions()
	{
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions));
	}
}
