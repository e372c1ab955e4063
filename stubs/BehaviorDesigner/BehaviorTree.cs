// Stand-in for Behavior Designer (behaviour tree plug-in): Behavior and BehaviorTree, the component holding tasks and variables.
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class Behavior : MonoBehaviour
    {
    }

    // Set up by the host as a tree asset would be: Tasks run as a sequence, EventBranches hold the branch
    // started by SendEvent(name), variables by name. The runner is area D.
    public class BehaviorTree : Behavior
    {
        public List<Task> Tasks = new List<Task>();
        public Dictionary<string, List<Task>> EventBranches = new Dictionary<string, List<Task>>();

        readonly Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();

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

        // starts a disabled tree: the component is enabled, and the runner takes it from there
        public void EnableBehavior()
        {
            enabled = true;
        }

        public void SendEvent(string name)
        {
            throw new NotImplementedException("area D");
        }

        void Start()
        {
            throw new NotImplementedException("area D");
        }

        void Update()
        {
            throw new NotImplementedException("area D");
        }

        void FixedUpdate()
        {
            throw new NotImplementedException("area D");
        }
    }
}
