// Stand-in for the Behavior Designer runtime (BehaviorTree component): only what src/ and a test host need.
using System.Collections.Generic;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>
    /// Runs its tasks on its GameObject, side by side as under a repeating Parallel root: each task
    /// gets OnAwake once when the tree starts, OnStart whenever a run of it begins (first frame, and
    /// again after it returned Success or Failure), and OnUpdate every frame. Task.Status holds the result.
    /// </summary>
    public class BehaviorTree : MonoBehaviour
    {
        public List<Task> tasks = new List<Task>();

        private void Start()
        {
            OwnTasks();
            foreach (var task in tasks) Wake(task);
        }

        private void Update()
        {
            OwnTasks();
            foreach (var task in tasks.ToArray())
            {
                // A task added after the start wakes on its first frame.
                Wake(task);
                task.OnStart();
                task.Status = task.OnUpdate();
            }
        }

        private void Wake(Task task)
        {
            if (task.m_awoken) return;
            task.m_awoken = true;
            task.SetOwner(this);
            // As after loading a tree, no shared variable field is null.
            foreach (var field in Fields(task.GetType()))
                if (typeof(SharedVariable).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.GetValue(task) == null)
                    field.SetValue(task, System.Activator.CreateInstance(field.FieldType));
            task.OnAwake();
        }

        // A copy of a tree (an instantiated prefab) starts with its original's task objects: it takes
        // copies of them, and of their shared variables, still shared among its own tasks as before.
        private void OwnTasks()
        {
            if (tasks.TrueForAll(t => t.Owner == null || t.Owner == this)) return;
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            for (int i = 0; i < tasks.Count; i++)
            {
                var copy = (Task)Copy(tasks[i], copies);
                copy.m_awoken = false;
                copy.Status = TaskStatus.Inactive;
                tasks[i] = copy;
            }
        }

        private static object Copy(object original, Dictionary<object, object> copies)
        {
            object copy;
            if (copies.TryGetValue(original, out copy)) return copy;
            copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            copies[original] = copy;
            foreach (var field in Fields(copy.GetType()))
                if (field.GetValue(copy) is SharedVariable shared) field.SetValue(copy, Copy(shared, copies));
            return copy;
        }

        private static IEnumerable<FieldInfo> Fields(System.Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
    }
}
