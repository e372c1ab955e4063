// Stand-in for UnityEngine (Unity engine core): Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        // Lifecycle state: Awake sent, OnEnable sent (and no OnDisable since), Start sent, queued for Start.
        internal bool awoken, enabledSent, started, startQueued;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public override string name
        {
            get => go != null ? go.name : base.name;
            set
            {
                if (go != null)
                    go.name = value;
                else
                    base.name = value;
            }
        }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type, false);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => go.GetComponentsInParent<T>(includeInactive);
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);

        public void SendMessage(string methodName, object value, SendMessageOptions options) =>
            go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        // Toggling sends OnEnable/OnDisable (if the object is active) and gates Update/FixedUpdate/LateUpdate.
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value)
                    return;
                enabledValue = value;
                Lifecycle.Sync(this);
            }
        }

        public bool isActiveAndEnabled => enabledValue && go != null && go.activeInHierarchy && !destroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        // Runs to the first yield inside this call; stops when this object is deactivated or destroyed.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A null routine logs an error and returns null here, while Unity's StartCoroutine
            // throws NullReferenceException.
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (go == null || destroyed || dying || go.dying || !go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{(go != null ? go.name : "")}' is inactive!");
                return null;
            }
            return Scheduler.Start(this, routine);
        }

        // Finds an IEnumerator method by name (base classes and non-public ones included).
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Messages.FindMethod(GetType(), methodName, 0, typeof(IEnumerator));
            if (m == null)
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            IEnumerator e;
            try
            {
                e = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return null;
            }
            return StartCoroutine(e);
        }

        public void StopCoroutine(Coroutine routine)
        {
            // A null handle is ignored here, while Unity's StopCoroutine throws
            // NullReferenceException for it.
            if (routine != null && routine.owner == this)
                Scheduler.Stop(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            // A null enumerator just matches nothing here; Unity throws NullReferenceException for
            // it.
            foreach (var c in coroutines.ToArray())
                if (ReferenceEquals(c.routine, routine))
                    Scheduler.Stop(c);
        }

        public void StopAllCoroutines() => Scheduler.StopAll(this);

        // Calls a (private too) parameterless method by name after t scaled seconds.
        public void Invoke(string methodName, float time) => Scheduler.Invoke(this, methodName, time);

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        // Serialized fields are filled as for components; Awake and OnEnable run by name.
        public static ScriptableObject CreateInstance(Type type)
        {
            if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError($"Instance of {type} couldn't be created.");
                return null;
            }
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.Fill(so);
            Lifecycle.WakeAsset(so);
            return so;
        }
    }
}
