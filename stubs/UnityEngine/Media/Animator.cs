// Stand-in for Unity's Animator: keeps its parameters, animates nothing: not Unity.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> P = new Dictionary<string, object>();

		T Get<T>(string name) { object v; return P.TryGetValue(name, out v) && v is T t ? t : default(T); }

		public void SetBool(string name, bool value) { P[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { }
	}
}
