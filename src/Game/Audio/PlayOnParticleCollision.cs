/*
 * Plays an FMOD one-shot sound at each point where this object's particles hit something fast
 * enough.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

namespace NEON.Game.Audio
{
    public class PlayOnParticleCollision : MonoBehaviour
    {
        public float SpeedThreshold = 1;
        ParticleSystem part;

        List<ParticleCollisionEvent> collisionEvents;
        [EventRef]
        public string ev;
        void Awake(){
            part = GetComponent<ParticleSystem>();
            collisionEvents = new List<ParticleCollisionEvent>();
        }
        void OnParticleCollision(GameObject other){
                // Fills the reused list with this collider's collision events and returns how many
                // there are. Only events whose speed exceeds SpeedThreshold play a sound. With the
                // default of 1, a hit at speed 1 or less stays silent.
                int s = part.GetCollisionEvents(other,collisionEvents);
                for(int i = 0;i<s;++i){
                    if(collisionEvents[i].velocity.magnitude > SpeedThreshold){
                        RuntimeManager.PlayOneShot(ev,collisionEvents[i].intersection);
                    }
                }
        }
        
    }

}
