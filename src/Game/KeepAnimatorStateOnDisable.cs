/*
 * Makes the Animator keep its controller state while disabled, instead of resetting it.
 */
using UnityEngine;
using NEON.Game.Managers;
using FMODUnity;
using FMOD.Studio;

namespace NEON.Game
{
    public class KeepAnimatorStateOnDisable : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<Animator>().keepAnimatorControllerStateOnDisable = true;
        }
    }
}
