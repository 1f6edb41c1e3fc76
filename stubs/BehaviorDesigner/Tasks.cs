// Stand-in for the Behavior Designer runtime (Task, Action, Conditional, TaskStatus, task attributes): only what src/ calls.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success }

    /// <summary>A task of a BehaviorTree, run on the tree's GameObject.</summary>
    public abstract class Task
    {
        /// <summary>The GameObject of the tree that runs this task.</summary>
        protected GameObject gameObject;

        /// <summary>The tree that runs this task.</summary>
        public BehaviorTree Owner { get; private set; }

        /// <summary>What the last OnUpdate returned; Inactive before the first.</summary>
        public TaskStatus Status { get; internal set; }

        internal bool m_awoken;

        /// <summary>Once, when the tree starts.</summary>
        public virtual void OnAwake() { }

        /// <summary>Each time a run of the task begins.</summary>
        public virtual void OnStart() { }

        /// <summary>Each frame while the task runs.</summary>
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }

        /// <summary>Back to the default values.</summary>
        public virtual void OnReset() { }

        /// <summary>go, or the tree's own GameObject when go is null.</summary>
        protected GameObject GetDefaultGameObject(GameObject go)
        {
            return go == null ? gameObject : go;
        }

        internal void SetOwner(BehaviorTree owner)
        {
            Owner = owner;
            gameObject = owner.gameObject;
        }
    }

    /// <summary>A task that does something.</summary>
    public abstract class Action : Task { }

    /// <summary>A task that checks something.</summary>
    public abstract class Conditional : Task { }

    // The attributes the tasks carry; editor metadata only.
    [AttributeUsage(AttributeTargets.Class)]
    public class TaskCategoryAttribute : Attribute { public TaskCategoryAttribute(string category) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskDescriptionAttribute : Attribute { public TaskDescriptionAttribute(string description) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskIconAttribute : Attribute { public TaskIconAttribute(string iconPath) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class HelpURLAttribute : Attribute { public HelpURLAttribute(string url) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequiredComponentAttribute : Attribute { public RequiredComponentAttribute(Type componentType) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class RequiredFieldAttribute : Attribute { }
}
