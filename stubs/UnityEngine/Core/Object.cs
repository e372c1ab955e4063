// Stand-in for UnityEngine (Unity engine core): Object, with Unity's null rule, Instantiate, Destroy and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        // Destroyed objects compare equal to null and convert to false; the C# reference stays usable.
        internal bool destroyed;
        // Set while OnDisable/OnDestroy run for a destroy: no longer live, not yet null.
        internal bool dying;
        string objectName = "";

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public HideFlags hideFlags { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null))
                return ReferenceEquals(b, null) || b.destroyed;
            if (ReferenceEquals(b, null))
                return a.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => destroyed ? "null" : $"{name} ({GetType().FullName})";

        // Clones with children and components; references into the original's hierarchy point at the copies.
        public static Object Instantiate(Object original) => Serializer.Instantiate(original, null, false, null, null);

        public static Object Instantiate(Object original, Transform parent) =>
            Serializer.Instantiate(original, parent, false, null, null);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            Serializer.Instantiate(original, parent, instantiateInWorldSpace, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Serializer.Instantiate(original, null, false, position, rotation);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            Serializer.Instantiate(original, parent, false, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)Instantiate((Object)original, parent);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Instantiate((Object)original, parent, worldPositionStays);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Instantiate((Object)original, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Instantiate((Object)original, position, rotation, parent);

        // At the end of the frame (after t scaled seconds); a component alone, or the GameObject with its children.
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t) => Lifecycle.QueueDestroy(obj, t);

        public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target) => SceneManagement.SceneManager.MoveToDontDestroyOnLoad(target);

        // Active objects of the loaded scenes (the DontDestroyOnLoad one included), in creation order.
        public static T FindObjectOfType<T>()
        {
            foreach (var c in Lifecycle.LiveComponents())
                if (c is T t)
                    return t;
            return default;
        }

        public static T[] FindObjectsOfType<T>()
        {
            var list = new List<T>();
            foreach (var c in Lifecycle.LiveComponents())
                if (c is T t)
                    list.Add(t);
            return list.ToArray();
        }
    }
}
