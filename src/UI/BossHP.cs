/*
 * Drives the boss health bar from the summed hit points of every boss in the current encounter,
 * which the event hub passes in through OnEncounterBoss. Update zeroes Percent when there is no
 * usable first boss or no max HP, then calls OnValidate. OnValidate recomputes the fill ratio,
 * moves the header marker to the fill edge, and shows the group only while Percent is above zero.
 * Because OnValidate also runs in the editor, the serialized Percent can be previewed there.
 */
using NEON.Game;
using NEON.Game.ScriptableAssets;
using NEON.Framework;
using NEON.UnityExtensions;
using UnityEngine;
using UnityEngine.UI;

namespace NEON.UI
{
    public class BossHP : MonoBehaviour
    {
        private CanvasGroup cg;
        public Image HpBar;
        public Image HpHeader;
        public HitPoints linkedHp;

        MonsterActor[] bosses;

        [SerializeField] [Range(0f, 1f)] public float Percent;

        private void Awake()
        {
            // The CanvasGroup lets the whole bar be shown or hidden through its alpha.
            cg = this.GetOrAddComponent<CanvasGroup>();
            bosses = new MonsterActor[0];
        }

        private void Start()
        {
            var e = Global.GetService<EventHub>();
            e.OnEncounterBoss += init;
        }

        private void OnDestroy()
        {
            var e = Global.GetService<EventHub>();
            if (e)
            {
                e.OnEncounterBoss -= init;
            }
            bosses = new MonsterActor[0];
        }

        void init(MonsterActor[] boss, BossInfo _)
        {
            bosses = boss;
        }

        private float CalcCurrentHp()
        {
            float result = 0f;
            // Null bosses are skipped, so a destroyed boss adds nothing to the current HP while
            // the others still count.
            foreach (var boss in bosses)
            {
                if (boss != null)
                {
                    result += boss.GetComponent<HitPoints>().CurrentHp;
                }
            }

            return result;
        }

        private float CalcMaxHp()
        {
            float result = 0f;
            foreach (var boss in bosses)
            {
                if (boss != null && boss.GetComponent<HitPoints>() != null)
                {
                    result += boss.GetComponent<HitPoints>().MaxHp;
                }
            }

            return result;
        }

        private void OnValidate()
        {
            // Example: bosses at 30/100 and 50/100 give Percent = 80 / 200 = 0.4; without a live
            // first boss, Percent keeps whatever Update or the inspector set.
            if (!bosses.IsNullOrEmpty())
                if (bosses[0] && CalcMaxHp() > 0)
                    Percent = CalcCurrentHp() / CalcMaxHp();

            HpBar.fillAmount = Percent;
            // The header marker is hidden only at exactly full health.
            HpHeader.enabled = !(Percent == 1);
            // The header's x is the bar width times Percent, so a 400 px bar at 0.4 puts it at
            // 160.
            HpHeader.rectTransform.anchoredPosition = new Vector2(HpBar.rectTransform.rect.size.x * Percent, 0);
            // OnValidate can run in the editor before Awake, so the CanvasGroup is fetched or
            // added here when missing.
            if (cg == null) Awake();
            cg.alpha = Percent > 0 ? 1 : 0;
        }

        private void Update()
        {
            if (bosses.Length == 0 || !bosses[0] || CalcMaxHp() <= 0) Percent = 0;
            OnValidate();
        }


        private void OnPlayerTransitionReLife()
        {
            gameObject.SetActive(false);
        }
    }
}
