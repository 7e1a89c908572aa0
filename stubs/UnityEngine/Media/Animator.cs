// Stand-in for Unity's Animator: keeps its parameters and the state last played, animates nothing: not Unity.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int shortNameHash;
		public float normalizedTime;
		public bool IsName(string name) { return Animator.StringToHash(name) == shortNameHash; }
	}

	public class Animator : Behaviour
	{
		// Parameters per animator, outside its fields so that a copy made by Instantiate starts with its own.
		static readonly ConditionalWeakTable<Animator, Dictionary<string, object>> table = new ConditionalWeakTable<Animator, Dictionary<string, object>>();
		Dictionary<string, object> P { get { return table.GetValue(this, a => new Dictionary<string, object>()); } }
		AnimatorStateInfo state;
		public float speed = 1f;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int hash = (int)2166136261;
				foreach (char c in name ?? "") hash = (hash ^ c) * 16777619;
				return hash;
			}
		}

		T Get<T>(string name) { object v; return P.TryGetValue(name, out v) && v is T t ? t : default(T); }

		public void SetBool(string name, bool value) { P[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }
		// A trigger is a bool that stays set until ResetTrigger (nothing consumes it here).
		public void SetTrigger(string name) { P[name] = true; }
		public void ResetTrigger(string name) { P[name] = false; }
		public void SetInteger(string name, int value) { P[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetFloat(string name, float value) { P[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
		{
			state = new AnimatorStateInfo { shortNameHash = stateNameHash, normalizedTime = normalizedTime };
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return state; }
	}
}
