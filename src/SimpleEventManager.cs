/*
 * Keeps static lists of listeners per game event; RaiseEvent calls an event's listeners in
 * registration order.
 */
using System;
using System.Collections.Generic;

public class SimpleEventManager {

    private static Dictionary<GameEvents, List<Action>> _listeners = new Dictionary<GameEvents, List<Action>>();

    public static void RegisterForEvent(GameEvents e, Action listener) {
        if (!_listeners.ContainsKey(e)) {
            _listeners[e] = new List<Action>();
        }
        // Duplicates are kept, so a listener added twice runs twice.
        _listeners[e].Add(listener);
    }

    public static void DeRegisterForEvent(GameEvents e, Action listener) {
        if (_listeners.ContainsKey(e)) {
            _listeners[e].Remove(listener);
        }
    }

    public static void RaiseEvent(GameEvents e) {
        if (!_listeners.ContainsKey(e)) {
            return;
        }

        // a copy, listeners may deregister while the event is raised
        foreach (Action listener in _listeners[e].ToArray()) {
            // skip listeners of components destroyed with an earlier scene
            UnityEngine.Object owner = listener.Target as UnityEngine.Object;
            // Unity's overloaded == makes a destroyed component equal null, while the is check
            // limits the skip to Unity-object targets, so static listeners still run.
            if (listener.Target is UnityEngine.Object && owner == null) {
                continue;
            }
            listener();
        }
    }
}
