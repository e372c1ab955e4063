// Stand-in for Behavior Designer (behaviour tree plug-in): Behavior and BehaviorTree, the component holding tasks and variables and running them, with one guarded branch (a conditional abort).
using System;
using System.Collections.Generic;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class Behavior : MonoBehaviour
    {
    }

    // Set up by the host as a tree asset would be: Tasks run as a sequence, EventBranches hold the branch
    // started by SendEvent(name), variables by name. The sequence runs its tasks in turn, each until it
    // ends; Failure or the end of the sequence starts it again from the first task on the next frame.
    // Guarded is a branch under a conditional abort: its first task, a conditional, is started once as the
    // sequence starts, then re-checked each frame (OnUpdate) while the sequence runs, and gets the tree's
    // collisions; on Success the running task ends as on an abort and the rest of the branch runs.
    public class BehaviorTree : Behavior
    {
        public List<Task> Tasks = new List<Task>();
        public Dictionary<string, List<Task>> EventBranches = new Dictionary<string, List<Task>>();
        public List<Task> Guarded = new List<Task>();

        readonly Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();

        [NonSerialized] bool begun;
        [NonSerialized] List<Task> sequence;
        [NonSerialized] int index;
        [NonSerialized] Task running;

        public SharedVariable GetVariable(string name)
        {
            return name != null && variables.TryGetValue(name, out var variable) ? variable : null;
        }

        // The tree keeps its own shared instance per name (bound tasks hold it): a known name takes item's
        // value, an unknown one gets a new shared variable of item's type with that value.
        public void SetVariable(string name, SharedVariable item)
        {
            if (!variables.TryGetValue(name, out var variable))
            {
                variable = (SharedVariable)Activator.CreateInstance(item.GetType());
                variable.Name = name;
                variable.IsShared = true;
                variables.Add(name, variable);
            }
            variable.SetValue(item.GetValue());
        }

        // starts a disabled tree: the component is enabled, and its Start begins the run
        public void EnableBehavior()
        {
            enabled = true;
        }

        // aborts the running task and runs the branch held for the event in its place; afterwards the
        // main sequence starts again
        public void SendEvent(string name)
        {
            if (!EventBranches.TryGetValue(name, out var branch))
                return;
            Begin();
            Abort(branch, 0);
        }

        void Abort(List<Task> branch, int at)
        {
            if (running != null)
            {
                running.OnConditionalAbort();
                running.OnEnd();
            }
            Enter(branch, at);
        }

        void Start()
        {
            Begin();
        }

        // once: every task gets its Owner, its shared variables bound and OnAwake
        void Begin()
        {
            if (begun)
                return;
            begun = true;
            var all = new List<Task>(Tasks);
            all.AddRange(Guarded);
            foreach (var branch in EventBranches.Values)
                all.AddRange(branch);
            foreach (var task in all)
            {
                task.Owner = this;
                Bind(task);
            }
            foreach (var task in all)
                task.OnAwake();
            Enter(Tasks, 0);
        }

        // A shared field named like a tree variable holds the tree's instance; a named one the tree lacks
        // becomes the tree's; a field left null gets an unshared variable.
        void Bind(Task task)
        {
            for (var type = task.GetType(); type != typeof(Task); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(SharedVariable).IsAssignableFrom(field.FieldType) || field.FieldType.IsAbstract)
                        continue;
                    var value = (SharedVariable)field.GetValue(task);
                    if (value == null)
                        field.SetValue(task, Activator.CreateInstance(field.FieldType));
                    else if (value.IsShared && !value.IsNone)
                    {
                        if (!variables.TryGetValue(value.Name, out var variable))
                            variables[value.Name] = value;
                        else if (field.FieldType.IsInstanceOfType(variable))
                            field.SetValue(task, variable);
                    }
                }
            }
        }

        void Enter(List<Task> tasks, int at)
        {
            sequence = tasks;
            index = at;
            running = null;
            if (Guarding)
                Guarded[0].OnStart();
        }

        bool Guarding => sequence == Tasks && Guarded.Count > 0;

        // Runs tasks until one keeps running; a sequence that ends starts again on the next frame.
        void Update()
        {
            if (!begun)
                return;
            if (Guarding && Guarded[0].OnUpdate() == TaskStatus.Success)
                Abort(Guarded, 1);
            while (index < sequence.Count)
            {
                if (running == null)
                {
                    running = sequence[index];
                    running.OnStart();
                }

                var task = running;
                var status = task.OnUpdate();
                // Running goes on next frame; an event sent meanwhile has put its branch in place.
                if (status == TaskStatus.Running || running != task)
                    return;
                task.OnEnd();
                running = null;
                if (status == TaskStatus.Failure)
                    break;
                index++;
            }

            Enter(Tasks, 0);
        }

        // A disabled tree stops its running task rather than pausing it (the library's default): the task
        // ends, and is started again when the tree is enabled.
        void OnDisable()
        {
            if (running != null)
                running.OnEnd();
            running = null;
        }

        void FixedUpdate()
        {
            if (running != null)
                running.OnFixedUpdate();
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            if (running != null)
                running.OnCollisionEnter2D(collision);
            if (Guarding)
                Guarded[0].OnCollisionEnter2D(collision);
        }
    }
}
