// Stand-in for UnityEngine (Unity engine core): messages found by name on the most derived type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        internal const string Awake = "Awake", OnEnable = "OnEnable", Start = "Start", Update = "Update",
            FixedUpdate = "FixedUpdate", LateUpdate = "LateUpdate", OnDisable = "OnDisable", OnDestroy = "OnDestroy",
            OnGUI = "OnGUI";

        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<(Type, string), List<MethodInfo>> receivers = new Dictionary<(Type, string), List<MethodInfo>>();
        static readonly Dictionary<Type, bool> ticks = new Dictionary<Type, bool>();

        // The engine's own base types declare no messages and no serialized fields: the walks up the types stop there.
        internal static bool IsEngineBase(Type t) =>
            t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) ||
            t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        // The method with that name and parameter count declared nearest to the most derived type.
        // (With a return type: the nearest one returning it, as StartCoroutine(string) wants.)
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount, Type returns = null)
        {
            var key = (type, returns == null ? name : name + ":" + returns.Name, parameterCount);
            if (methods.TryGetValue(key, out var m))
                return m;
            for (var t = type; !IsEngineBase(t) && m == null; t = t.BaseType)
                foreach (var c in t.GetMethods(Declared))
                    if (c.Name == name && c.GetParameters().Length == parameterCount && !c.IsGenericMethodDefinition &&
                        (returns == null || returns.IsAssignableFrom(c.ReturnType)))
                    {
                        m = c;
                        break;
                    }
            methods[key] = m;
            return m;
        }

        // Whether the type has a per-frame message (so it belongs in the tick list).
        internal static bool Ticks(Type type)
        {
            if (!ticks.TryGetValue(type, out var b))
                ticks[type] = b = FindMethod(type, Update, 0) != null || FindMethod(type, FixedUpdate, 0) != null ||
                                  FindMethod(type, LateUpdate, 0) != null || FindMethod(type, OnGUI, 0) != null;
            return b;
        }

        // Calls a parameterless message if the type has it; an exception is logged and swallowed.
        internal static object Send(Object target, string name)
        {
            var m = FindMethod(target.GetType(), name, 0);
            return m == null ? null : Call(target, m, null);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        // SendMessage: every component of an active object whose method takes no parameter or one that
        // accepts the value. The most derived declaration wins.
        internal static void SendMessage(GameObject go, string name, object value, bool hasValue, bool requireReceiver)
        {
            if (go == null || go.destroyed || !go.activeInHierarchy)
                return;
            var found = false;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed)
                    continue;
                var m = Receiver(c.GetType(), name, value, hasValue);
                if (m == null)
                    continue;
                found = true;
                Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!found && requireReceiver)
                Debug.LogError($"SendMessage {name} has no receiver!");
        }

        static MethodInfo Receiver(Type type, string name, object value, bool hasValue)
        {
            if (!receivers.TryGetValue((type, name), out var list))
            {
                list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var m in t.GetMethods(Declared))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                            list.Add(m);
                receivers[(type, name)] = list;
            }
            MethodInfo one = null, none = null;
            foreach (var m in list)
            {
                var ps = m.GetParameters();
                if (ps.Length == 0)
                    none ??= m;
                else if (value == null
                             ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null
                             : ps[0].ParameterType.IsInstanceOfType(value))
                    one ??= m;
            }
            return hasValue ? one ?? none : none ?? one;
        }
    }
}
