// Stand-in for Loom, a Unity threading helper script that isn't in the project: work on a worker thread,
// and actions queued back to the main thread, run on its next frame.
using System;
using System.Collections.Generic;
using System.Threading;

public static class Loom
{
    private static readonly List<Action> queued = new List<Action>();

    public static Thread RunAsync(Action action)
    {
        Thread thread = new Thread(() => action());
        thread.Start();
        return thread;
    }

    public static void QueueOnMainThread(Action action)
    {
        lock (queued)
            queued.Add(action);
    }

    internal static void Update()
    {
        Action[] actions;
        lock (queued)
        {
            actions = queued.ToArray();
            queued.Clear();
        }
        foreach (Action action in actions)
            action();
    }
}
