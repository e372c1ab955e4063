// Stand-in for UnityEngine (rendering, animation and particles): an animator that stores its parameters and enters states on Play and when enabled.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        // (host) the behaviours of the controller's states; Play calls their OnStateEnter.
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public bool keepAnimatorControllerStateOnDisable;
        public float speed = 1f;
        [System.NonSerialized] readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        [System.NonSerialized] bool entered;

        // CRC-32 of the name, as Unity hashes state and parameter names.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
            }
            return (int)~crc;
        }

        T Get<T>(int id) => parameters.TryGetValue(id, out var v) && v is T t ? t : default;

        public void SetTrigger(string name) => parameters[StringToHash(name)] = true;
        public void ResetTrigger(string name) => parameters[StringToHash(name)] = false;
        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => parameters[id] = value;
        public float GetFloat(string name) => Get<float>(StringToHash(name));

        // Enabled, the animator enters its default state, as Unity's does: again on each enable, unless it keeps its
        // state on disable.
        void OnEnable()
        {
            if (entered && keepAnimatorControllerStateOnDisable) return;
            entered = true;
            Play(null);
        }

        // Enters the state at once: the host's behaviours get OnStateEnter (an inactive or disabled animator plays nothing).
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (!isActiveAndEnabled) return;
            foreach (var b in behaviours.ToArray())
                if (b != null) b.OnStateEnter(this, default, layer < 0 ? 0 : layer);
        }
    }
}
