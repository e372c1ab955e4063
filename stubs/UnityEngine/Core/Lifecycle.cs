// Stand-in for UnityEngine (Unity engine core): object registry, Awake/OnEnable/Start/OnDisable/OnDestroy,
// the per-frame message passes and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        // Every GameObject not yet destroyed (scenes and prefab store), in creation order; compacted lazily.
        internal static readonly List<GameObject> objects = new List<GameObject>();
        // Components with Update/FixedUpdate/LateUpdate/OnGUI; compacted lazily.
        static readonly List<Component> ticking = new List<Component>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        static bool dirty;

        // Live: messages may run. Objects of a scene still building and of the prefab store are not live.
        internal static bool IsLive(GameObject go) =>
            !go.destroyed && !go.dying && go.sceneData != null && go.sceneData.live && go.activeInHierarchy;

        // Brings one component to its due state: Awake once when its object is live, then OnEnable or
        // OnDisable as object activity and `enabled` require. Coroutines stop when the object is not live.
        internal static void Sync(Component c)
        {
            if (c.destroyed || c is Transform)
                return;
            var live = !c.dying && IsLive(c.go);
            if (live && !c.awoken)
            {
                c.awoken = true;
                Messages.Send(c, Messages.Awake);
                if (c.destroyed)
                    return;
                live = !c.dying && IsLive(c.go);
            }
            var want = live && (!(c is Behaviour b) || b.enabledValue);
            if (want && !c.enabledSent)
            {
                c.enabledSent = true;
                if (!c.started && !c.startQueued)
                {
                    c.startQueued = true;
                    pendingStart.Add(c);
                }
                Messages.Send(c, Messages.OnEnable);
            }
            else if (!want && c.enabledSent)
            {
                c.enabledSent = false;
                Messages.Send(c, Messages.OnDisable);
            }
            if (!live && c is MonoBehaviour mb && mb.coroutines.Count > 0)
                Scheduler.StopAll(mb);
        }

        internal static void SyncTree(GameObject root)
        {
            foreach (var g in Subtree(root))
                foreach (var c in g.components.ToArray())
                    Sync(c);
        }

        // Pre-order: the object, then each child's subtree in child order.
        internal static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject>();
            var stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                list.Add(t.go);
                for (var i = t.children.Count - 1; i >= 0; i--)
                    stack.Push(t.children[i]);
            }
            return list;
        }

        internal static void SetScene(GameObject root, SceneData scene)
        {
            foreach (var g in Subtree(root))
                g.sceneData = scene;
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            foreach (var go in objects.ToArray())
                if (IsLive(go))
                    foreach (var c in go.components.ToArray())
                        if (!c.destroyed)
                            yield return c;
        }

        // [RequireComponent] first (RectTransform replaces the Transform), then the serializer's defaults,
        // then Awake/OnEnable if the object is live.
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go == null || go.destroyed)
            {
                Debug.LogError("AddComponent on a destroyed GameObject");
                return null;
            }
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters)
            {
                Debug.LogError($"AddComponent: '{type}' is not a concrete component type");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform))
                    MakeRectTransform(go);
                return go.transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1 })
                {
                    if (req == null || req == type)
                        continue;
                    if (req == typeof(RectTransform))
                        MakeRectTransform(go);
                    else if (go.GetComponent(req) == null && !req.IsAbstract)
                        AddComponent(go, req);
                }
            // Nothing here checks [DisallowMultipleComponent]. Unity refuses to add a second
            // component of such a type to one object.
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            c.go = go;
            go.components.Add(c);
            Serializer.Fill(c);
            Track(c);
            Sync(c);
            return c;
        }

        internal static void Track(Component c)
        {
            if (Messages.Ticks(c.GetType()))
                ticking.Add(c);
        }

        // Replaces the object's Transform by a RectTransform with the same pose, parent and children.
        internal static void MakeRectTransform(GameObject go)
        {
            var old = go.transform;
            if (old is RectTransform)
                return;
            var rt = new RectTransform { go = go };
            rt.CopyPose(old);
            rt.parentTransform = old.parentTransform;
            if (old.parentTransform != null)
                old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
            foreach (var ch in old.children)
            {
                ch.parentTransform = rt;
                rt.children.Add(ch);
            }
            old.children.Clear();
            old.parentTransform = null;
            go.components[0] = rt;
            old.destroyed = true;
        }

        internal static void WakeAsset(ScriptableObject so)
        {
            Messages.Send(so, Messages.Awake);
            Messages.Send(so, Messages.OnEnable);
        }

        // Start for components enabled since the last pass (IEnumerator Start runs as a coroutine).
        internal static void StartPass()
        {
            while (pendingStart.Count > 0)
            {
                var batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var c in batch)
                {
                    c.startQueued = false;
                    if (c.destroyed || c.started || !c.enabledSent)
                        continue; // a disabled one is queued again by its next OnEnable
                    c.started = true;
                    var m = Messages.FindMethod(c.GetType(), Messages.Start, 0);
                    if (m == null)
                        continue;
                    var r = Messages.Call(c, m, null);
                    if (r is IEnumerator e && c is MonoBehaviour mb && !mb.destroyed && mb.go.activeInHierarchy)
                        mb.StartCoroutine(e);
                }
            }
        }

        // Update/FixedUpdate/LateUpdate/OnGUI for started, enabled components of live objects.
        internal static void TickPass(string message)
        {
            var n = ticking.Count;
            for (var i = 0; i < n; i++)
            {
                var c = ticking[i];
                if (c.destroyed || !c.enabledSent || !c.started)
                    continue;
                var m = Messages.FindMethod(c.GetType(), message, 0);
                if (m != null)
                    Messages.Call(c, m, null);
            }
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
                return;
            destroyQueue.Add((obj, Time.now + t));
        }

        // End of frame: the due destroys, in request order.
        internal static void ProcessDestroys()
        {
            if (destroyQueue.Count > 0)
            {
                var due = new List<Object>();
                destroyQueue.RemoveAll(e =>
                {
                    if (e.due > Time.now + 1e-6)
                        return false;
                    due.Add(e.obj);
                    return true;
                });
                foreach (var o in due)
                    DestroyNow(o);
            }
            Compact();
        }

        internal static void Compact()
        {
            if (!dirty)
                return;
            dirty = false;
            objects.RemoveAll(g => g.destroyed);
            ticking.RemoveAll(c => c.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed || obj.dying)
                return;
            switch (obj)
            {
                case Transform t:
                    Debug.LogError($"Can't destroy Transform component of '{t.name}'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    return;
                case GameObject go:
                    DestroyObject(go);
                    return;
                case Component c:
                    c.dying = true;
                    Sync(c);
                    if (c.awoken)
                        Messages.Send(c, Messages.OnDestroy);
                    c.go.components.Remove(c);
                    c.destroyed = true;
                    dirty = true;
                    return;
                case ScriptableObject so:
                    so.dying = true;
                    Messages.Send(so, Messages.OnDisable);
                    Messages.Send(so, Messages.OnDestroy);
                    so.destroyed = true;
                    return;
                default:
                    obj.destroyed = true;
                    return;
            }
        }

        // OnDisable for the enabled components of the subtree, then OnDestroy for the awoken ones.
        static void DestroyObject(GameObject go)
        {
            var all = Subtree(go);
            foreach (var g in all)
                g.dying = true;
            SyncTree(go);
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (c.awoken && !c.destroyed && !(c is Transform))
                        Messages.Send(c, Messages.OnDestroy);
            go.transform.parentTransform?.children.Remove(go.transform);
            foreach (var g in Subtree(go))
            {
                g.destroyed = true;
                foreach (var c in g.components)
                    c.destroyed = true;
            }
            dirty = true;
        }

        // Leaves play mode: every object destroyed (OnDisable/OnDestroy run), all state dropped.
        internal static void Reset()
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parentTransform == null)
                    DestroyObject(g);
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.components)
                    c.destroyed = true;
            }
            objects.Clear();
            ticking.Clear();
            pendingStart.Clear();
            destroyQueue.Clear();
            dirty = false;
        }
    }
}
