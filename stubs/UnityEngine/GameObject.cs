// Stand-in for Unity's GameObject: not Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		Transform _transform;
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			_name = name;
			_transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			_transform._go = this;
			_components.Add(_transform);
			EngineHost._objects.Add(this);
			EngineHost._components.Add(_transform);
			foreach (Type t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => !_destroyed && _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			_activeSelf = value;
			RefreshTree();
		}

		internal void RefreshTree()
		{
			var all = new List<Component>();
			CollectTree(all);
			foreach (Component c in all) c.Refresh();
		}

		internal void CollectTree(List<Component> all)
		{
			all.AddRange(_components);
			foreach (Transform ch in _transform._children.ToList()) ch.gameObject.CollectTree(all);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) => AddInternal(type, true);

		internal Component AddInternal(Type type, bool required)
		{
			if (required)
				foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
					if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddInternal(rc.m_Type0, true);
			// Adding a RectTransform after construction gives an extra component here, and
			// transform stays the plain Transform; Unity turns the existing Transform into a
			// RectTransform.
			var c = (Component)Activator.CreateInstance(type, true);
			c._go = this;
			_components.Add(c);
			EngineHost._components.Add(c);
			c.Refresh();
			return c;
		}

		public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(includeInactive).OfType<T>().ToArray();

		IEnumerable<Component> InChildren(bool includeInactive)
		{
			var all = new List<Component>();
			CollectTree(all);
			return all.Where(c => includeInactive || c.gameObject.activeInHierarchy);
		}
	}
}
