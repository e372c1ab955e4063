/*
 * Renders the player's hearts and shields as a row of child images, driven by a character string
 * from the Hearts component. Start waits for a game mode, then caches the slots and the battle
 * player's Hearts; until that happens, Update does nothing. Update redraws only when the Hearts
 * string is flagged dirty. It maps each character to a sprite and hides the slots past the end of
 * the string.
 */
using System.Collections;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Framework;
using NEON.UnityExtensions;
using UnityEngine;
using UnityEngine.UI;

namespace NEON.UI
{
    public class HeartsDisplay : MonoBehaviour
    {
        [SpriteBox] public Sprite EmptyHeart;

        [SpriteBox] public Sprite FullHeart;

        [SpriteBox] public Sprite FullShield;

        private BattleMode gamemode;

        [SpriteBox] public Sprite HalfHeart;

        [SpriteBox] public Sprite HalfShield;

        private Hearts hearts;
        private string heartString;

        private Image[] slots;

        // Use this for initialization
        private IEnumerator Start()
        {
            while (!Global.GameMode) yield return null;
            // Slots are taken in hierarchy order and include an Image on this object itself, if it
            // has one.
            slots = GetComponentsInChildren<Image>();
            gamemode = Global.GameMode as BattleMode;
            hearts = gamemode.Player.GetComponent<Hearts>();
        }

        // Update is called once per frame
        private void Update()
        {
            if (!hearts) return;

            if (hearts.stringDirty)
            {
                heartString = hearts.ToString();
            }
            else
            {
                return;
            }

            for (var i = 0; i < slots.Length; i++)
            {
                // Example: the string "HHhoS" with 8 slots shows full, full, half, empty and full
                // shield, then hides slots 5 to 7.
                if (i >= heartString.Length)
                    slots[i].gameObject.SetActive(false);
                else
                {
                    slots[i].gameObject.SetActive(true);
                    slots[i].sprite = CharSwitcher(heartString[i]);
                }
            }
        }

        private Sprite CharSwitcher(char c)
        {
            switch (c)
            {
                case 'H':
                    return FullHeart;
                case 'h':
                    return HalfHeart;
                case 'o':
                    return EmptyHeart;

                case 'S':
                    return FullShield;
                case 's':
                    return HalfShield;

                // Any unlisted character falls back to an empty heart.
                default:
                    return EmptyHeart;
            }
        }
    }
}
