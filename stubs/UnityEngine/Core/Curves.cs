// Stand-in for UnityEngine (Unity engine core): AnimationCurve and Gradient, evaluated linearly between keys.
using System;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get => (Keyframe[])m_Keys.Clone();
            set => m_Keys = Gradient.Sorted(value, k => k.time);
        }

        public int length => m_Keys.Length;

        // after the last key: Clamp (the default) holds its value, Loop starts the keys over
        public WrapMode postWrapMode;

        // Clamped before the keys; linear between them.
        public float Evaluate(float time)
        {
            var k = m_Keys;
            if (k.Length == 0)
                return 0f;
            var period = k[k.Length - 1].time - k[0].time;
            if (postWrapMode == WrapMode.Loop && time > k[k.Length - 1].time && period > 0f)
                time = k[0].time + (time - k[0].time) % period;
            // Values between keys lie on straight lines in this stub. Unity instead shapes each
            // segment with the keys' in and out tangents, and Keyframe here has no tangents, so
            // values between keys differ from Unity's.
            return Gradient.Blend(k, time, key => key.time, key => key.value, Mathf.Lerp, 0f);
        }
    }

    /// <summary>
    /// This stub has only Clamp (0) and Loop (1). Unity's WrapMode also has Default, Once, PingPong
    /// and ClampForever, and gives Loop the value 2, so the numeric values do not match Unity's.
    /// </summary>
    public enum WrapMode
    {
        Clamp,
        Loop,
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    // Default: white, opaque.
    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])m_ColorKeys.Clone();
            set => m_ColorKeys = Sorted(value, k => k.time);
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])m_AlphaKeys.Clone();
            set => m_AlphaKeys = Sorted(value, k => k.time);
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        internal static T[] Sorted<T>(T[] keys, Func<T, float> time)
        {
            var k = (T[])(keys ?? new T[0]).Clone();
            Array.Sort(k, (a, b) => time(a).CompareTo(time(b)));
            return k;
        }

        public Color Evaluate(float time)
        {
            var c = Blend(m_ColorKeys, time, k => k.time, k => k.color, Color.Lerp, Color.white);
            c.a = Blend(m_AlphaKeys, time, k => k.time, k => k.alpha, Mathf.Lerp, 1f);
            return c;
        }

        // Clamped before the keys; linear between them.
        internal static V Blend<K, V>(K[] keys, float time, Func<K, float> at, Func<K, V> val, Func<V, V, float, V> lerp, V none)
        {
            if (keys.Length == 0)
                return none;
            if (time <= at(keys[0]))
                return val(keys[0]);
            for (var i = 1; i < keys.Length; i++)
                if (time <= at(keys[i]))
                {
                    var span = at(keys[i]) - at(keys[i - 1]);
                    return lerp(val(keys[i - 1]), val(keys[i]), span > 0f ? (time - at(keys[i - 1])) / span : 1f);
                }
            return val(keys[keys.Length - 1]);
        }
    }
}
