/*
 * The base class for scene game modes, which register themselves with Global.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
namespace NEON.Framework
{
    public abstract class GameMode : MonoBehaviour
    {

        public PlayerState playerState { get; private set; }
        
        public UnityEvent OnGameModeLoaded;
        public UnityEvent OnGameModeUnload;
        protected virtual IEnumerator Start()
        {
            // Start runs as a coroutine that checks every frame until Global.Instance exists, and
            // only then registers this mode.
            while (!Global.Instance)
            {
                yield return null;
            }
            Global.Instance.SetGameMode(this);
        }

    }
}
