// Stand-in for Unity's Time (advanced by the host's frames): not Unity.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime => EngineHost._dt;
		public static float unscaledDeltaTime => EngineHost._unscaledDt;
		public static float smoothDeltaTime => EngineHost._smoothDt;
		public static float time => (float)EngineHost._time;
		public static double timeAsDouble => EngineHost._time;
		public static float unscaledTime => (float)EngineHost._unscaledTime;
		public static float realtimeSinceStartup => (float)EngineHost._unscaledTime;
		public static float timeSinceLevelLoad => (float)EngineHost._time;
		public static int frameCount => EngineHost._frame;
		public static float timeScale { get => EngineHost._timeScale; set => EngineHost._timeScale = value; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}
}
