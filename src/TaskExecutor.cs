using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs tasks scheduled from any thread, such as an ad's result callback, on the main thread in
/// Update.
/// </summary>
public class TaskExecutor : MonoBehaviour {

    private readonly Queue<Action> tasks = new Queue<Action>();

    public void ScheduleTask(Action task) {
        lock (tasks) {
            tasks.Enqueue(task);
        }
    }

    void Update() {
        while (true) {
            Action task;
            lock (tasks) {
                if (tasks.Count == 0) {
                    return;
                }
                task = tasks.Dequeue();
            }
            task();
        }
    }
}
