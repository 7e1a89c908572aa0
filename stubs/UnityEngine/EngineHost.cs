// The stand-in engine's host API (scene loading, frames, input, focus): not Unity; used by the example and tests.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> _objects = new List<GameObject>();
		internal static readonly List<Component> _components = new List<Component>();
		internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<(Object obj, double at)> _toDestroy = new List<(Object, double)>();
		static readonly ConcurrentQueue<Action> _posted = new ConcurrentQueue<Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static int _suspend, _frame;
		internal static double _time;
		internal static float _dt, _unscaledDt, _smoothDt, _timeScale = 1f;
		static string _persistent;

		public static readonly List<string> Log = new List<string>();
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested { get; set; }
		public static bool InternetReachable { get; set; } = true;
		public static int ScreenWidth { get; set; } = 1280;
		public static int ScreenHeight { get; set; } = 720;

		public static string PersistentDataPath
		{
			get
			{
				if (_persistent == null)
					PersistentDataPath = Environment.GetEnvironmentVariable("SKI_PERSISTENT_PATH") ?? Path.Combine(Path.GetTempPath(), "ski-persistent");
				return _persistent;
			}
			set { _persistent = value; Directory.CreateDirectory(value); PlayerPrefs._loaded = false; }
		}

		// Destroys the current scene, runs build, then sends Awake/OnEnable in creation order to what it made.
		public static void LoadScene(Action build)
		{
			foreach (GameObject g in _objects.Where(o => o.transform._parent == null).ToList()) Object.DestroyNow(g);
			_suspend++;
			try { build(); }
			finally { _suspend--; }
			foreach (Component c in _components.ToList()) c.Refresh();
			DestroyDue();
		}

		public static void RunFrames(int count, float dt = 1f / 30f)
		{
			for (int i = 0; i < count && !QuitRequested; i++) Frame(dt);
		}

		public static void RunSeconds(float seconds, float dt = 1f / 30f) => RunFrames((int)Math.Ceiling(seconds / dt - 1e-4), dt);

		static void Frame(float dt)
		{
			_frame++;
			_unscaledDt = dt; _dt = dt * _timeScale;
			_smoothDt = _frame == 1 ? _dt : _smoothDt * 0.8f + _dt * 0.2f;
			_time += _dt;
			Input.BeginFrame();
			foreach (Component c in _components.ToList())
				if (c._isOn && !c._started && !c._destroyed) { c._started = true; Send(c, "Start"); }
			Each("Update");
			foreach (Coroutine c in _coroutines.ToList())
				if (!c._done && c._frame < _frame && c.Ready) c.Step();
			Each("LateUpdate");
			for (int n = _posted.Count; n > 0 && _posted.TryDequeue(out Action a); n--)
				try { a(); } catch (Exception e) { Report(e); }
			DestroyDue();
			Input.EndFrame();
		}

		static void Each(string message)
		{
			foreach (Component c in _components.ToList())
				if (c._isOn && c._started && !c._destroyed) Send(c, message);
		}

		public static void SetFocus(bool focus)
		{
			foreach (Component c in _components.ToList())
				if (c._isOn && !c._destroyed) Send(c, "OnApplicationFocus", new object[] { focus });
		}

		public static void SetMouseButton(int button, bool down) => Input._held[button] = down;
		public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;
		public static void PressBack() => Input._backPending = true;

		// Queues an action for the main loop's next frame (thread-safe), as plug-ins hand back their callbacks.
		public static void Post(Action action) => _posted.Enqueue(action);

		public static void Reset()
		{
			foreach (GameObject g in _objects.Where(o => o.transform._parent == null).ToList()) Object.DestroyNow(g);
			_objects.Clear(); _components.Clear(); _coroutines.Clear(); _toDestroy.Clear();
			while (_posted.TryDequeue(out _)) { }
			PlayerPrefs._loaded = false;
			_frame = 0; _time = 0; _dt = _unscaledDt = _smoothDt = 0; _timeScale = 1f;
			QuitRequested = false; InternetReachable = true;
			Input.Clear();
			lock (Log) Log.Clear();
			lock (Exceptions) Exceptions.Clear();
			OpenedUrls.Clear();
		}

		internal static void QueueDestroy(Object obj, float t) => _toDestroy.Add((obj, _time + t));

		static void DestroyDue()
		{
			foreach (var d in _toDestroy.ToList())
				if (d.at <= _time + 1e-6) { _toDestroy.Remove(d); Object.DestroyNow(d.obj); }
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in _coroutines.ToList()) if (ReferenceEquals(c._owner, owner)) c.Stop();
		}

		internal static void Report(Exception e)
		{
			lock (Exceptions) Exceptions.Add(e);
			Debug.LogException(e);
		}

		// Calls a message method found by name (private or public, inherited too), as Unity does.
		internal static object Send(Component c, string name, object[] args = null)
		{
			int n = args?.Length ?? 0;
			MethodInfo m;
			lock (_methods)
				if (!_methods.TryGetValue((c.GetType(), name, n), out m))
				{
					for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
						m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
							.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == n);
					_methods[(c.GetType(), name, n)] = m;
				}
			if (m == null) return null;
			try
			{
				object r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
				// Here any message that returns an IEnumerator runs as a coroutine, Update
				// included; Unity does this for Start but not for Update.
				if (r is IEnumerator e && c is MonoBehaviour mb && mb._go.activeInHierarchy) mb.StartCoroutine(e);
				return r;
			}
			catch (Exception e) { Report(e); return null; }
		}
	}
}
