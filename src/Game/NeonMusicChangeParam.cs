/*
 * Animator state behaviour that, on each entry into its state, sets one named music parameter to a
 * fixed value through the NeonMusic service.
 */
using NEON.Framework;
using NEON.Game.Managers;
using UnityEngine;

namespace NEON.Game
{
    public class NeonMusicChangeParam : StateMachineBehaviour
    {
        public string eventParam;
        public float paramValue;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Global.GetService<NeonMusic>().SetParameter(eventParam, paramValue);
        }
    }
}
