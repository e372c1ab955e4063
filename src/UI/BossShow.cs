/*
 * Fills the boss intro card's title, description and image from the BossInfo of each boss
 * encounter raised on the event hub.
 */
using NEON.Framework;
using NEON.Game;
using NEON.Game.ScriptableAssets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NEON.UI
{
    public class BossShow : MonoBehaviour
    {
        public TMP_Text Title;
        public TMP_Text Desc;
        public Image bossShowSprite;

        private void Start()
        {
            var e = Global.GetService<EventHub>();
            e.OnEncounterBoss += ShowBoss;
        }

        private void OnDestroy()
        {
            var e = Global.GetService<EventHub>();
            // The hub may already be gone when this object is destroyed, so unsubscribing is
            // skipped then.
            if (e)
            {
                e.OnEncounterBoss -= ShowBoss;
            }
        }

        /// <summary>
        /// A boss encounter shows the card of its first boss.
        /// </summary>
        void ShowBoss(MonsterActor[] boss, BossInfo info)
        {
            SetShowBossInfo(boss.Length > 0 ? boss[0] : null, info);
        }

        public void SetShowBossInfo(MonsterActor boss, BossInfo info)
        {
            // A missing BossInfo leaves the previous text and sprite in place; the boss argument
            // itself is never read.
            if (!info)
            {
                return;
            }

            Title.text = info.Name;
            Desc.text = info.Description;
            bossShowSprite.sprite = info.Image;
        }
    }
}
