/*
 * A test-dummy actor that shows each hit as a floating number and gives the hit points back. Awake
 * hooks the damage event to queue a counter and restore HP, and OnGUI draws each counter rising
 * and fading over one second before dropping it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NEON.Game
{
    public class ScareCrowActor : MonsterActor
    {
        private Queue<DamageCounter> damageCounters;

        protected override void Awake()
        {
            damageCounters = new Queue<DamageCounter>();
            hp = GetComponent<HitPoints>();
            hp.OnDamageEvent.AddListener((d, c) =>
            {
                damageCounters.Enqueue(new DamageCounter { startTime = Time.realtimeSinceStartup, text = d.ToString("F2"),pos = ToScreenPos()});
                // The same damage amount is added straight back to CurrentHp.
                hp.CurrentHp += d;
            });
        }
        /// <summary>
        /// This override is empty, so MonsterActor's FixedUpdate logic does not run for this actor.
        /// </summary>
        protected override void FixedUpdate()
        {
        }

        private Vector2 ToScreenPos()
        {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
            // The screen y is flipped against 360 and the result is scaled by 3; for example,
            // (100, 60) becomes (300, 900).
            screenPos.y = 360 - screenPos.y;
            screenPos = screenPos * 3;
            return screenPos;
        }

        private void OnGUI()
        {
            // At most one expired counter is dropped per OnGUI call. The queue is in time order,
            // so the oldest counter is always at the front.
            if (damageCounters.Count > 0 && Time.realtimeSinceStartup - damageCounters.Peek().startTime >= 1f)
            {
                damageCounters.Dequeue();
            }

            foreach (DamageCounter counter in damageCounters)
            {
                Rect pos = default(Rect);
                var delta = Time.realtimeSinceStartup - counter.startTime;
                // At 0.5 seconds, a label sits 95 pixels above its start with an alpha of 0.5. GUI
                // y grows downward, so subtracting moves the label up.
                pos.center = counter.pos - Vector2.up * 70 - Vector2.up * delta * 50;
                pos.size = new Vector2(200, 50);
                GUI.color = new Color(1, 1, 1, 1 - delta);
                GUI.Label(pos, counter.text);
            }
        }

        private void SendEvent()
        {

        }

        private class DamageCounter
        {
            public Vector2 pos;
            public float startTime;
            public string text;
        }
    }
}
