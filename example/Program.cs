// The host: loads the main scene into the engine stand-in, runs it, prints the texts on the screen at the end.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
		EngineHost.PersistentDataPath = Environment.GetEnvironmentVariable("SKI_PERSISTENT_PATH")
			?? Path.Combine(Path.GetTempPath(), "ski-example");
		Console.WriteLine("persistentDataPath: " + EngineHost.PersistentDataPath);

		EngineHost.LoadScene(MainScene.Build);
		EngineHost.RunSeconds(seconds);

		Console.WriteLine("--- the screen" + (EngineHost.QuitRequested ? " (quit)" : "") + " ---");
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			if (t.isActiveAndEnabled && t.text.Length > 0)
				Console.WriteLine(t.transform.parent.name + "/" + t.gameObject.name + ": " + t.text);
		Console.WriteLine("exceptions: " + EngineHost.Exceptions.Count);
		return EngineHost.Exceptions.Count == 0 ? 0 : 1;
	}
}
