// Stand-in for Unity's Time (advanced by the host's frames): not Unity.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime => EngineHost._dt;
		public static float unscaledDeltaTime => EngineHost._unscaledDt;
		public static float smoothDeltaTime => EngineHost._smoothDt;
		public static int frameCount => EngineHost._frame;
		public static float timeScale { get => EngineHost._timeScale; set => EngineHost._timeScale = value; }
	}
}
