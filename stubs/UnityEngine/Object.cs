// Stand-in for Unity's UnityEngine.Object (lifetime, Destroy, Instantiate, FindObjectOfType): not Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal string _name = "";
		internal bool _destroyed;

		public string name
		{
			get => this is Component c && c.gameObject != null ? c.gameObject._name : _name;
			set { if (this is Component c && c.gameObject != null) c.gameObject._name = value; else _name = value; }
		}

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		// Destroy happens at the end of the frame (or after t seconds of scaled time), as in Unity.
		public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) EngineHost.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { if (!IsNull(obj)) DestroyNow(obj); }

		internal static void DestroyNow(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is GameObject g)
			{
				var all = new List<Component>();
				g.CollectTree(all);
				foreach (Component c in all) c._destroying = true;
				foreach (Component c in all) c.Refresh();
				foreach (Component c in all) if (c._awoken) EngineHost.Send(c, "OnDestroy");
				var gos = all.Select(c => c.gameObject).Distinct().ToList();
				if (g.transform._parent != null) g.transform._parent._children.Remove(g.transform);
				foreach (Component c in all) { c._destroyed = true; EngineHost._components.Remove(c); }
				foreach (GameObject o in gos) { o._destroyed = true; EngineHost._objects.Remove(o); }
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the Transform component of a GameObject is not allowed."); return; }
				c._destroying = true;
				c.Refresh();
				if (c._awoken) EngineHost.Send(c, "OnDestroy");
				c._destroyed = true;
				c.gameObject._components.Remove(c);
				EngineHost._components.Remove(c);
			}
			else obj._destroyed = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, (position, rotation));

		static Object Clone(Object original, (Vector3, Quaternion)? at)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var comps = new List<(Component, Component)>();
			EngineHost._suspend++;
			GameObject root;
			try
			{
				root = CloneTree(src, null, map, comps);
				root._name = src._name + "(Clone)";
				foreach (var (from, to) in comps) CopyFields(from, to, map);
				if (at != null) { root.transform.position = at.Value.Item1; root.transform.rotation = at.Value.Item2; }
			}
			finally { EngineHost._suspend--; }
			if (EngineHost._suspend == 0) foreach (var (_, c) in comps) c.Refresh();
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> comps)
		{
			var g = new GameObject(src._name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			g._activeSelf = src._activeSelf; g.layer = src.layer; g.tag = src.tag;
			map[src] = g;
			Transform st = src.transform, t = g.transform;
			t._localPosition = st._localPosition; t._localRotation = st._localRotation; t._localScale = st._localScale;
			if (st is RectTransform sr) { var r = (RectTransform)t; r._sizeDelta = sr._sizeDelta; r._pivot = sr._pivot; }
			if (parent != null) { t._parent = parent; parent._children.Add(t); }
			map[st] = t;
			foreach (Component c in src._components)
			{
				if (c is Transform) continue;
				Component n = g.AddInternal(c.GetType(), false);
				map[c] = n; comps.Add((c, n));
			}
			foreach (Transform ch in st._children) CloneTree(ch.gameObject, t, map, comps);
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
		// Fields of scripts copied as Unity serializes them (public or [SerializeField], not [NonSerialized]);
		// engine components (declared in this assembly) copy all their own fields.
		static FieldInfo[] FieldsOf(Type type)
		{
			lock (_fields)
			{
				if (_fields.TryGetValue(type, out var f)) return f;
				var list = new List<FieldInfo>();
				for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform) && t != typeof(RectTransform) && t != null; t = t.BaseType)
					foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!typeof(Delegate).IsAssignableFrom(fi.FieldType) && (t.Assembly == typeof(Object).Assembly
							|| !fi.IsInitOnly && !fi.IsNotSerialized && (fi.IsPublic || fi.IsDefined(typeof(SerializeField)))))
							list.Add(fi);
				return _fields[type] = list.ToArray();
			}
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour fb) ((Behaviour)to)._enabled = fb._enabled;
			// Lists, arrays and serializable plain class instances end up shared with the
			// original, whereas Unity's Instantiate gives the clone its own copies.
			foreach (FieldInfo f in FieldsOf(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
		}

		// Object references inside the copied tree point to the copies; anything else is shared.
		static object Remap(object v, Dictionary<Object, Object> map) => v is Object o && map.TryGetValue(o, out var n) ? n : v;

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => Live(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Live(typeof(T)).Cast<T>().ToArray();

		static IEnumerable<Object> Live(Type type)
		{
			if (type == typeof(GameObject)) return EngineHost._objects.Where(g => g.activeInHierarchy).ToList();
			return EngineHost._components.Where(c => !c._destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToList();
		}
	}
}
