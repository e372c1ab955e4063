/*
 * Serializable link from a 2D physics material to pooled particle effect IDs and an FMOD sound
 * event.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NEON.Game.Managers {
    [System.Serializable]
    public struct PhysMatEffect {
        public PhysicsMaterial2D Mat;
        /// <summary>
        /// The attribute marks each entry as a pooled particle ID, and several effects may be
        /// listed.
        /// </summary>
        [PooledParticleID]
        public List<int> Effects;
        [FMODUnity.EventRef]
        public string soundFX;
    }
}
