/*
 * Plays an FMOD event when an animator state is entered; the event instance is created on the
 * first entry and reused on later ones.
 */
using FMOD.Studio;
using FMODUnity;
using NEON.Framework;
using NEON.Game;
using System.Collections.Generic;
using UnityEngine;

//播放FMOD声效
namespace NEON.Game
{
    public class PlayFmodOnStateEnter : StateMachineBehaviour
    {
        [EventRef]
        public string SoundEvent;
        public stringFloat EventParam;

        private EventInstance instance;

        //动画状态进入时播放声音
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (!instance.isValid())
            {
                RuntimeManager.GetEventDescription(SoundEvent).createInstance(out instance);
            }
            // The parameters are applied again on every entry, before start, so each playback uses
            // the configured values.
            foreach (KeyValuePair<string, float> pair in EventParam)
            {
                instance.setParameterValue(pair.Key, pair.Value);
            }
            instance.start();
        }
    }
}
