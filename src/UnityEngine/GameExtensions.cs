using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Extension methods the game calls on engine types, strings and lists.
    /// </summary>
    public static class GameExtensions
    {
        public static T GetOrAddComponent<T>(this Component component) where T : Component
        {
            return component.gameObject.GetOrAddComponent<T>();
        }

        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            var found = gameObject.GetComponent<T>();
            return found != null ? found : gameObject.AddComponent<T>();
        }

        public static (T1, T2) GetComponents<T1, T2>(this Component component)
        {
            return (component.GetComponent<T1>(), component.GetComponent<T2>());
        }

        public static (T1, T2) GetComponents<T1, T2>(this GameObject gameObject)
        {
            return (gameObject.GetComponent<T1>(), gameObject.GetComponent<T2>());
        }

        public static (T1, T2, T3) GetComponents<T1, T2, T3>(this Component component)
        {
            return (component.GetComponent<T1>(), component.GetComponent<T2>(), component.GetComponent<T3>());
        }

        /// <summary>
        /// GetComponentInChildren (the component's own object included); true when one is found.
        /// </summary>
        public static bool TryGetComponentInChildren<T>(this Component component, out T result,
            bool includeInactive = false)
        {
            result = component.GetComponentInChildren<T>(includeInactive);
            return result != null;
        }

        public static T RandomElement<T>(this IList<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }

        public static T RandomElement<T>(this IList<T> list, System.Random random)
        {
            return list[random.Next(list.Count)];
        }

        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        /// <summary>
        /// Rotates about z so that the transform's right points along dir; a zero dir changes
        /// nothing.
        /// </summary>
        public static void SetDirection2D(this Transform transform, Vector2 dir)
        {
            if (dir == Vector2.zero)
                return;
            var degrees = (float) (System.Math.Atan2(dir.y, dir.x) * 180 / System.Math.PI);
            transform.rotation = Quaternion.Euler(0, 0, degrees);
        }

        public static bool Contains(this LayerMask mask, int layer)
        {
            return (mask.value & (1 << layer)) != 0;
        }

        /// <summary>
        /// Runs the effect's execution on the object, a new one each time; no effect does nothing.
        /// </summary>
        public static void AddGameplayEffect(this GameObject gameObject,
            NEON.Framework.GamePlay.GameplayEffect effect)
        {
            if (!effect)
                return;
            var execution = (NEON.Framework.GamePlay.GameplayExecution) System.Activator.CreateInstance(effect.Execution);
            execution.Execute(gameObject.transform, effect);
        }
    }
}
