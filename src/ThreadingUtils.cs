/*
 * Moves work off and back onto the main loop. Background tasks chain onto one Task, so they run in
 * order, one at a time, on worker threads; foreground tasks wait in a shared list with a delay
 * that Update counts down each frame. The lock guards both queues, and exceptions from tasks are
 * logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class ThreadingUtils : MonoBehaviour {

    public delegate void ThreadedTask();

    private class QueuedTask {
        public float _Delay;
        public ThreadedTask _Task;
    }

    private static readonly object _lock = new object();
    private static List<QueuedTask> _foregroundQueue = new List<QueuedTask>();
    private static Task _backgroundQueue = Task.CompletedTask;

    // Runs the tasks one after another on a worker thread
    public static void RunOnBackgroundQueue(ThreadedTask task) {
        lock (_lock) {
            // A continuation runs whatever the previous task's outcome, so one failure doesn't
            // halt the chain.
            _backgroundQueue = _backgroundQueue.ContinueWith(t => Run(task), System.Threading.CancellationToken.None,
                TaskContinuationOptions.LongRunning, TaskScheduler.Default);
        }
    }

    // Runs the task on the main loop in a later frame
    public static void RunOnForegroundQueue(ThreadedTask task) {
        Enqueue(0f, task);
    }

    // Runs the action on the main loop after the given seconds of game time
    public static void SetTimerWithDelay(float seconds, Action action) {
        Enqueue(seconds, () => action());
    }

    private static void Enqueue(float delay, ThreadedTask task) {
        lock (_lock) {
            _foregroundQueue.Add(new QueuedTask { _Delay = delay, _Task = task });
        }
    }

    private static void Run(ThreadedTask task) {
        try {
            task();
        }
        catch (Exception e) {
            Debug.LogException(e);
        }
    }

    void Update() {
        List<QueuedTask> due = new List<QueuedTask>();
        lock (_lock) {
            foreach (QueuedTask q in _foregroundQueue) {
                // This is scaled game time: with timeScale 0 the delays stop, and a zero delay
                // runs on the next Update.
                q._Delay -= Time.deltaTime;
                if (q._Delay <= 0f) {
                    due.Add(q);
                }
            }
            _foregroundQueue.RemoveAll(q => q._Delay <= 0f);
        }

        // These run outside the lock, so tasks may enqueue more; those run in a later frame.
        foreach (QueuedTask q in due) {
            Run(q._Task);
        }
    }

    void OnDestroy() {
        lock (_lock) {
            _foregroundQueue.Clear();
        }
    }
}
