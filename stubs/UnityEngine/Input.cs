// Stand-in for Unity's Input (mouse buttons and position, back key; set by the host): not Unity.
namespace UnityEngine
{
	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		internal static readonly bool[] _held = new bool[3];
		static readonly bool[] _prev = new bool[3], _down = new bool[3];
		internal static bool _backPending;
		static bool _back;

		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButton(int button) => _held[button];
		public static bool GetMouseButtonDown(int button) => _down[button];
		/// <summary>
		/// Only the host's back press makes Escape down; Unity reads the real keyboard.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && _back;

		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++) _down[i] = _held[i] && !_prev[i];
			_back = _backPending; _backPending = false;
		}
		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++) _prev[i] = _held[i];
			_back = false;
		}
		internal static void Clear()
		{
			for (int i = 0; i < 3; i++) _held[i] = _prev[i] = _down[i] = false;
			_back = _backPending = false;
			mousePosition = Vector3.zero;
		}
	}
}
