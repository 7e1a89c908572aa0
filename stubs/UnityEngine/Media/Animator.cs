// Stand-in for Unity's Animator: keeps its parameters, animates nothing: not Unity.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		// Parameters per animator, outside its fields so that a copy made by Instantiate starts with its own.
		static readonly ConditionalWeakTable<Animator, Dictionary<string, object>> table = new ConditionalWeakTable<Animator, Dictionary<string, object>>();
		Dictionary<string, object> P { get { return table.GetValue(this, a => new Dictionary<string, object>()); } }

		T Get<T>(string name) { object v; return P.TryGetValue(name, out v) && v is T t ? t : default(T); }

		public void SetBool(string name, bool value) { P[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { }
	}
}
