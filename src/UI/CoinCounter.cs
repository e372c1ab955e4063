/*
 * Shows the player's coin count in a child text, rewriting it only when the value differs from the
 * cached one.
 */
using NEON.Framework;
using TMPro;
using UnityEngine;

namespace NEON.UI
{
    public class CoinCounter : MonoBehaviour
    {
        private int cache;

        public PlayerStateInt Coins = "Coin";
        private TMP_Text txt;


        private void Awake()
        {
            txt = GetComponentInChildren<TMP_Text>();
        }

        private void Update()
        {
            // cache starts at 0, so a count of 0 at start never writes the text.
            if ((int) Coins == cache) return;
            cache = (int) Coins;
            txt.text = cache.ToString();
        }
    }
}
