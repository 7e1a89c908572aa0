// Stand-in for Unity's coroutines and yield instructions: not Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour _owner;
		internal bool _done;
		internal object _wait;
		internal double _until;
		internal int _frame;
		readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { _owner = owner };
			c._stack.Push(routine);
			EngineHost._coroutines.Add(c);
			c.Step();
			return c;
		}

		internal bool Ready => _wait is WaitForSeconds ? EngineHost._time + 1e-6 >= _until : !(_wait is Coroutine c) || c._done;

		// Runs the routine up to its next yield; a yielded IEnumerator (also a CustomYieldInstruction) runs nested.
		internal void Step()
		{
			_frame = Time.frameCount;
			while (!_done)
			{
				IEnumerator top = _stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { EngineHost.Report(e); Stop(); return; }
				if (_done) return;
				if (!moved)
				{
					_stack.Pop();
					if (_stack.Count == 0)
					{
						Stop();
						// A routine waiting on this one goes on in the same frame, as in Unity.
						foreach (Coroutine c in EngineHost._coroutines.ToArray()) if (c._wait == this && !c._done) c.Step();
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { _stack.Push(nested); continue; }
				_wait = y;
				if (y is WaitForSeconds w) _until = EngineHost._time + w._seconds;
				return;
			}
		}

		internal void Stop() { _done = true; EngineHost._coroutines.Remove(this); }
	}

	public sealed class WaitForSeconds
	{
		internal float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

}
