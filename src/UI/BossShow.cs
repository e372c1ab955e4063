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

        /// <summary>
        /// A missing info leaves the previous title, description and sprite in place.
        /// </summary>
        public void SetShowBossInfo(MonsterActor boss, BossInfo info)
        {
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
