/*
 * On entering the state, sets the animator integer _result to a random 0, 1, 2 or 3, since the
 * upper bound of Range is exclusive.
 */
using UnityEngine;

namespace NEON.Game
{
    public class SetGambleRandomResult : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.SetInteger("_result", Random.Range(0, 4));
        }

    }
}
