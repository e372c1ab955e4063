// Stand-in for UnityEngine (Unity engine core): the serializer's rules (no serialized field left null)
// and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Nesting deeper than this is left as found by FillValue and shared rather than copied by
        /// CopyValue; Unity's serializer stops at a depth of 10.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Serialized: public or [SerializeField] (auto-properties only with [field: SerializeField]);
        // not [NonSerialized], static, readonly or const. Stand-ins follow the same rule.
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fs))
                return fs;
            var list = new List<FieldInfo>();
            for (var t = type; !Messages.IsEngineBase(t) && !IsSystem(t); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 &&
                        (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        static bool IsSystem(Type t) =>
            t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System"));

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // [Serializable] classes of the game or the stand-ins (UnityEvent, Gradient, AnimationCurve...), and
        // game classes derived from a [Serializable] stand-in class (e.g. behaviour tasks, shared variables).
        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && !typeof(Object).IsAssignableFrom(t) &&
            !typeof(Delegate).IsAssignableFrom(t) && !IsSystem(t) && MarkedSerializable(t) &&
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

        static bool MarkedSerializable(Type t)
        {
            if (t.IsDefined(typeof(SerializableAttribute), false))
                return true;
            for (var b = t.BaseType; b != null; b = b.BaseType)
                if (b.Assembly == typeof(Serializer).Assembly && b.IsDefined(typeof(SerializableAttribute), false))
                    return true;
            return false;
        }

        static bool IsSerializableStruct(Type t) =>
            t.IsValueType && !t.IsPrimitive && !t.IsEnum && !IsSystem(t) && t.Assembly != typeof(Serializer).Assembly &&
            t.IsDefined(typeof(SerializableAttribute), false);

        internal static void Fill(object obj) => FillFields(obj, 0);

        static void FillFields(object obj, int depth)
        {
            foreach (var f in Fields(obj.GetType()))
            {
                var v = f.GetValue(obj);
                var nv = FillValue(v, f.FieldType, depth);
                if (!ReferenceEquals(v, nv) || IsSerializableStruct(f.FieldType))
                    f.SetValue(obj, nv);
            }
        }

        // Strings become "", lists and arrays empty, serializable classes new; recursively (structs too).
        static object FillValue(object v, Type t, int depth)
        {
            if (depth > MaxDepth)
                return v;
            if (t == typeof(string))
                return v ?? "";
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                var a = (Array)v ?? Array.CreateInstance(t.GetElementType(), 0);
                FillElements(a, t.GetElementType(), depth);
                return a;
            }
            if (IsList(t))
            {
                var l = (IList)(v ?? Activator.CreateInstance(t));
                FillElements(l, t.GetGenericArguments()[0], depth);
                return l;
            }
            if (IsSerializableStruct(t))
            {
                FillFields(v, depth + 1); // v is a boxed copy
                return v;
            }
            if (IsSerializableClass(t))
            {
                v ??= Activator.CreateInstance(t, true);
                FillFields(v, depth + 1);
                return v;
            }
            return v;
        }

        static void FillElements(IList list, Type elem, int depth)
        {
            if (elem != typeof(string) && !IsSerializableClass(elem) && !IsSerializableStruct(elem))
                return;
            for (var i = 0; i < list.Count; i++)
                list[i] = FillValue(list[i], elem, depth + 1);
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            switch (original)
            {
                case GameObject go:
                    return CloneObject(go, map, parent, worldStays, position, rotation);
                case Component c:
                    CloneObject(c.gameObject, map, parent, worldStays, position, rotation);
                    return (Object)map[c];
                case ScriptableObject so:
                    var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                    map[so] = copy;
                    CopyFields(so, copy, map, 0);
                    Fill(copy);
                    copy.name = so.name + "(Clone)";
                    Lifecycle.WakeAsset(copy);
                    return copy;
                default:
                    // Only GameObjects, components and ScriptableObjects are cloned here, and
                    // anything else throws; Unity's Instantiate also copies other Object types,
                    // such as materials and meshes.
                    throw new ArgumentException($"Instantiate: can't clone a {original.GetType().Name}");
            }
        }

        // Fresh objects and components (so non-serialized fields keep their initialisers), then the serialized
        // values copied with references into the original's hierarchy remapped, then Awake/OnEnable if live.
        static GameObject CloneObject(GameObject original, Dictionary<object, object> map, Transform parent,
            bool worldStays, Vector3? position, Quaternion? rotation)
        {
            var pairs = new List<(Component from, Component to)>();
            var root = Shell(original, null, map, pairs);
            foreach (var (from, to) in pairs)
                CopyFields(from, to, map, 0);
            foreach (var (_, to) in pairs)
                Fill(to);
            root.name = original.name + "(Clone)";
            var scene = parent != null ? parent.go.sceneData : SceneManager.CreationTarget();
            Lifecycle.SetScene(root, scene);
            var rt = root.transform;
            if (parent != null)
            {
                rt.parentTransform = parent;
                parent.children.Add(rt);
                if (worldStays)
                {
                    rt.position = original.transform.position;
                    rt.rotation = original.transform.rotation;
                }
            }
            else if (position == null)
            {
                rt.position = original.transform.position;
                rt.rotation = original.transform.rotation;
            }
            if (position != null)
            {
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            Lifecycle.SyncTree(root);
            return root;
        }

        static GameObject Shell(GameObject original, Transform parent, Dictionary<object, object> map,
            List<(Component, Component)> pairs)
        {
            var g = new GameObject(original.name, SceneData.Limbo, original.transform is RectTransform)
            {
                activeSelfValue = original.activeSelfValue,
                layer = original.layer,
                tag = original.tag,
                hideFlags = original.hideFlags,
            };
            map[original] = g;
            var t = g.transform;
            map[original.transform] = t;
            t.CopyPose(original.transform);
            if (t is RectTransform r)
                r.CopyRect((RectTransform)original.transform);
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            foreach (var oc in original.components)
            {
                if (oc is Transform || oc.destroyed)
                    continue;
                var c = (Component)Activator.CreateInstance(oc.GetType(), true);
                c.go = g;
                if (c is Behaviour b)
                    b.enabledValue = ((Behaviour)oc).enabledValue;
                g.components.Add(c);
                map[oc] = c;
                pairs.Add((oc, c));
                Lifecycle.Track(c);
            }
            foreach (var ch in original.transform.children.ToArray())
                Shell(ch.go, t, map, pairs);
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        // Objects inside the cloned hierarchy map to their copies, others stay; lists, arrays, dictionaries
        // and serializable classes/structs are deep-copied; anything else is shared.
        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null)
                return null;
            if (v is Object o)
                return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > MaxDepth)
                return v;
            if (t.IsValueType)
            {
                if (IsSerializableStruct(t))
                    foreach (var f in Fields(t))
                        f.SetValue(v, CopyValue(f.GetValue(v), map, depth + 1)); // v is a boxed copy
                return v;
            }
            if (map.TryGetValue(v, out var done))
                return done;
            if (v is Array a && t.GetArrayRank() == 1)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (var i = 0; i < a.Length; i++)
                    na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (IsList(t))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v)
                    nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            // Dictionaries are deep-copied here, while Unity does not serialize Dictionary fields,
            // so a Unity clone does not receive the original's entries.
            if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                CopyFields(v, nd, map, depth + 1);
                foreach (DictionaryEntry e in d)
                    nd[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
                return nd;
            }
            if (IsSerializableClass(t))
            {
                var n = Activator.CreateInstance(t, true);
                map[v] = n;
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            // Delegates and other values of types Unity cannot serialize are shared with the
            // original here, while Unity's clone does not carry them over.
            return v;
        }
    }
}
