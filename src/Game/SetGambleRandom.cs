/*
 * On entering the state, sets the animator float _Begin to a random value from 0 to 1.
 */
using UnityEngine;

namespace NEON.Game
{
    public class SetGambleRandom : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.SetFloat("_Begin", Random.value);
        }

    }
}
