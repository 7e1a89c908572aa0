// Stand-in for Unity's Component, Behaviour and MonoBehaviour (lifecycle, coroutines): not Unity.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _go;
		internal bool _awoken, _isOn, _started, _destroying;

		public GameObject gameObject => _go;
		public Transform transform => _go?.transform;
		internal virtual bool Enabled => true;

		// Sends Awake / OnEnable / OnDisable as the object's state now asks (deferred while a scene is built).
		internal void Refresh()
		{
			// While a scene is being built, Awake and OnEnable wait for LoadScene to finish; Unity
			// sends Awake to a component on an active object as soon as it is added.
			if (_destroyed || EngineHost._suspend > 0 && !_destroying) return;
			bool run = !_destroying && _go.activeInHierarchy;
			if (run && !_awoken)
			{
				_awoken = true;
				EngineHost.Send(this, "Awake");
				run = !_destroying && !_destroyed && _go.activeInHierarchy;
			}
			bool on = run && Enabled;
			if (on && !_isOn) { _isOn = true; EngineHost.Send(this, "OnEnable"); }
			else if (!on && _isOn) { _isOn = false; EngineHost.Send(this, "OnDisable"); }
			if (!run && this is MonoBehaviour m) EngineHost.StopCoroutines(m);
		}

		public T GetComponent<T>() => _go.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled { get => _enabled; set { if (_enabled == value) return; _enabled = value; Refresh(); } }
		public bool isActiveAndEnabled => _isOn;
		internal override bool Enabled => _enabled;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutine.Start(this, routine);
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine._owner == this) routine.Stop(); }
		public void StopAllCoroutines() => EngineHost.StopCoroutines(this);
	}
}
