// Stand-in for Unity's Debug (prints, and records each line in EngineHost.Log): not Unity.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string kind, object message)
		{
			string s = message == null ? "Null" : message.ToString();
			lock (EngineHost.Log) EngineHost.Log.Add(s);
			Console.WriteLine(kind + s);
		}
		public static void Log(object message) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogException(Exception exception) => Write("Error: ", exception);
	}
}
