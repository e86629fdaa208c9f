// Small working replacement of UnityMainThreadDispatcher, written from the game's calls: actions
// queued from any thread run in its Update on the main thread.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour {
    static UnityMainThreadDispatcher instance;
    readonly Queue<Action> queue = new Queue<Action>();

    void Awake() => instance = this;
    public static UnityMainThreadDispatcher Instance() => instance;

    public void Enqueue(Action action) {
        lock (queue) queue.Enqueue(action);
    }

    void Update() {
        Action[] due;
        lock (queue) { due = queue.ToArray(); queue.Clear(); }
        foreach (var action in due) action();
    }
}
