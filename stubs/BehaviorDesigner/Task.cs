// Stand-in for Behavior Designer (behaviour tree plug-in): Task, its Action/Conditional bases, TaskStatus and task attributes.
using System;
using System.Collections;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus
    {
        Inactive,
        Failure,
        Success,
        Running,
    }

    // not a UnityEngine.Object: transform, gameObject, components and coroutines are the Owner's; serializable,
    // so a cloned tree gets tasks of its own
    [Serializable]
    public abstract class Task
    {
        public Behavior Owner { get; set; }

        protected Transform transform => Owner.transform;
        protected GameObject gameObject => Owner.gameObject;

        protected T GetComponent<T>()
        {
            return Owner.GetComponent<T>();
        }

        protected Coroutine StartCoroutine(IEnumerator routine)
        {
            return Owner.StartCoroutine(routine);
        }

        protected void StopCoroutine(IEnumerator routine)
        {
            Owner.StopCoroutine(routine);
        }

        // the library's defaults: nothing, and OnUpdate succeeds at once
        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
        public virtual void OnFixedUpdate() { }
        public virtual void OnEnd() { }
        public virtual void OnConditionalAbort() { }
        public virtual void OnDrawGizmos() { }
        public virtual void OnCollisionEnter2D(Collision2D collision) { }
    }

    public abstract class Action : Task
    {
    }

    public abstract class Conditional : Task
    {
    }

    public class TaskCategoryAttribute : Attribute
    {
        public TaskCategoryAttribute(string category)
        {
            Category = category;
        }

        public string Category { get; }
    }

    public class TaskDescriptionAttribute : Attribute
    {
        public TaskDescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
            Tooltip = tooltip;
        }

        public string Tooltip { get; }
    }
}
