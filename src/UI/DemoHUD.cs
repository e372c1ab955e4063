/*
 * Mirrors the game seed between the demo screen's input field and GameState: the field is filled
 * shortly after start, and SyncToGameState writes the field back and regenerates the seed from it.
 */
using NEON.Framework;
using TMPro;
using UnityEngine;

namespace NEON.UI
{
    public class DemoHUD : MonoBehaviour
    {
        public TMP_InputField SeedInput;

        private void SyncFromGameState()
        {
            SeedInput.text = Global.GetService<GameState>().GameSeed;
        }

        public void SyncToGameState()
        {
            Global.GetService<GameState>().GameSeed = SeedInput.text;
            Global.GetService<GameState>().GenerateRandomSeed(SeedInput.text);
        }

        // Use this for initialization
        private void Start()
        {
            // Invoked by name after 0.01 s, so the method has to keep the name SyncFromGameState.
            Invoke("SyncFromGameState", .01f);
        }
    }
}
