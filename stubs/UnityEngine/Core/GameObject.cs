// Stand-in for UnityEngine (Unity engine core): GameObject, its components, activation and messages by name.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }

    public sealed class GameObject : Object
    {
        // components[0] is always the Transform (or RectTransform).
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;
        internal bool activeSelfValue = true;
        int layerValue;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, SceneManager.CreationTarget())
        {
        }

        // Awake/OnEnable of each added component run inside, as they are added (unless the target scene
        // is still building or is the prefab store).
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components)
                AddComponent(t);
        }

        internal GameObject(string name, SceneData scene, bool rectTransform = false)
        {
            this.name = name;
            sceneData = scene;
            var tr = rectTransform ? new RectTransform() : new Transform();
            tr.go = this;
            components.Add(tr);
            Lifecycle.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public GameObject gameObject => this;

        public int layer
        {
            get => layerValue;
            set
            {
                if (value < 0 || value > 31)
                {
                    Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                    return;
                }
                layerValue = value;
            }
        }

        /// <summary>
        /// Any string is accepted here. Unity rejects a tag that is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parentTransform)
                    if (!t.go.activeSelfValue)
                        return false;
                return true;
            }
        }

        public Scene scene => new Scene(sceneData);

        // Awake (once) and OnEnable run inside SetActive(true); OnDisable inside SetActive(false).
        // A nested SetActive of the same value (e.g. from OnDisable) returns at once.
        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed)
                return;
            activeSelfValue = value;
            Lifecycle.SyncTree(this);
        }

        public Component AddComponent(Type componentType) => Lifecycle.AddComponent(this, componentType);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed)
                    return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (c is T t && !c.destroyed)
                    list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default;
        }

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var c in GetComponentsInChildren<Component>(includeInactive))
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        // Self first, then depth-first in child order; inactive objects skipped unless asked for.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, false);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            var stack = new Stack<GameObject>();
            stack.Push(go);
            while (stack.Count > 0)
            {
                var g = stack.Pop();
                if (!includeInactive && !g.activeSelfValue)
                    continue;
                foreach (var c in g.components)
                    if (c is T t && !c.destroyed)
                    {
                        list.Add(t);
                        if (firstOnly)
                            return;
                    }
                var ch = g.transform.children;
                for (var i = ch.Count - 1; i >= 0; i--)
                    stack.Push(ch[i].go);
            }
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            var all = GetComponentsInParent<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        // Self first, then the parents, nearest first.
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parentTransform)
            {
                if (!includeInactive && !t.go.activeInHierarchy)
                    continue;
                foreach (var c in t.go.components)
                    if (c is T x && !c.destroyed)
                        list.Add(x);
            }
            return list.ToArray();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        // Calls the method on every component of this object (one parameter assignable from value, or none).
        public void SendMessage(string methodName) => Messages.SendMessage(this, methodName, null, false, true);

        public void SendMessage(string methodName, object value) => Messages.SendMessage(this, methodName, value, true, true);

        public void SendMessage(string methodName, object value, SendMessageOptions options) =>
            Messages.SendMessage(this, methodName, value, true, options == SendMessageOptions.RequireReceiver);
    }
}
