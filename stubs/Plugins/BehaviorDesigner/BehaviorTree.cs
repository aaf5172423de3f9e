// Stand-in for Behavior Designer: the BehaviorTree component src switches with EnableBehavior/DisableBehavior,
// the tree asset it runs (ExternalBehavior: its tasks, made anew for each tree) and the Task base class.
// The tree starts when its component is enabled (the plug-in's "start when enabled"); while running, it ticks once a frame as a selector: its tasks in order, until one does not fail;
// RestartWhenComplete starts it again the next frame.
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class BehaviorTree : MonoBehaviour
    {
        /// <summary>Start the tree again once it completes.</summary>
        public bool RestartWhenComplete;

        /// <summary>The tree asset (set on the prefab).</summary>
        public ExternalBehavior ExternalBehavior;

        List<Task> tasks;
        bool running, completed;

        public void EnableBehavior()
        {
            if (tasks == null)
            {
                tasks = new List<Task>();
                if (ExternalBehavior != null)
                    foreach (var type in ExternalBehavior.Tasks)
                    {
                        var task = (Task)Activator.CreateInstance(type);
                        task.gameObject = gameObject;
                        task.transform = transform;
                        tasks.Add(task);
                    }
            }
            running = true;
            completed = false;
        }

        public void DisableBehavior() { running = false; }

        void OnEnable() { EnableBehavior(); }

        void Update()
        {
            if (!running || tasks == null || (completed && !RestartWhenComplete)) return;
            completed = false;
            foreach (var task in tasks)
            {
                var status = task.OnUpdate();
                if (status == TaskStatus.Running) return;
                if (status == TaskStatus.Success) break;
            }
            completed = true;
        }
    }

    /// <summary>A tree asset: the task types its selector runs, in order.</summary>
    public class ExternalBehavior : UnityEngine.Object
    {
        public Type[] Tasks = new Type[0];
    }
}

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Failure, Success, Running }

    /// <summary>A task of a tree: an action or a condition on the tree's object.</summary>
    public abstract class Task
    {
        public GameObject gameObject;
        public Transform transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public abstract TaskStatus OnUpdate();
    }
}
