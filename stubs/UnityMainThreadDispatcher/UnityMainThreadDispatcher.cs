// Replacement for the engine add-on UnityMainThreadDispatcher: actions queued from any thread run in
// Update, on the main thread.
using System;
using System.Collections.Concurrent;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
    static UnityMainThreadDispatcher instance;

    /// <summary>The dispatcher in the scene, made if there is none.</summary>
    public static UnityMainThreadDispatcher Instance()
    {
        if (!instance) instance = new GameObject("UnityMainThreadDispatcher").AddComponent<UnityMainThreadDispatcher>();
        return instance;
    }

    void Awake() { instance = this; }

    public void Enqueue(Action action) { queue.Enqueue(action); }

    void Update()
    {
        while (queue.TryDequeue(out Action action)) action();
    }
}
