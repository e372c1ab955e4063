/*
 * Shows a sprite chosen by size index from a MultiSizedSpriteConfig, and when the resolved entry
 * has several frames it cycles them in a coroutine. An entry without sprites borrows those of the
 * next later entry that has some, and the transform is scaled by the ratio of the two multipliers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Game
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class MultiSizedSprite : MonoBehaviour, IMultiSize
    {
        [ShowIf("MSSConfig", true)]
        [OnValueChanged("RefreshSprite")]
        [PropertyRange(0, nameof(MaxEntryIdx))]
        public int index;

        [InlineEditor]
        public MultiSizedSpriteConfig MSSConfig;

        private SpriteRenderer spr;

        protected int MaxEntryIdx => MSSConfig.data.Count - 1;

        public void SetSizeIndex(int idx)
        {
            // Clamped to the valid range and applied at once.
            index = Mathf.Clamp(idx, 0, MSSConfig.data.Count - 1);
            RefreshSprite();
        }

        public int SizeToIndex(float size)
        {
            // Maps scale to index in 0.4 steps: 1 gives 0, 1.4 gives 1 and 1.8 gives 2.
            return Mathf.RoundToInt((size - 1) / 0.4f);
        }

        private void Awake()
        {
            spr = GetComponent<SpriteRenderer>();
        }

        private void SetSpriteAndSize(Sprite sp, float size)
        {
            // Fetches the renderer if Awake has not run yet.
            if (spr == null)
            {
                Awake();
            }

            spr.sprite = sp;
            transform.localScale = new Vector3(size, size, size);
        }

        public void RefreshSprite()
        {
            if (spr == null)
            {
                Awake();
            }

            // Stops the frame animation; RefreshSprite does not restart it.
            StopAllCoroutines();

            if (MSSConfig.data[index].sprites.IsNullOrEmpty() == false)
            {
                SetSpriteAndSize(MSSConfig.data[index].sprites.Last(), 1f);
            }

            // The lookup result overrides the line above; for an entry with its own sprites, it is
            // the same entry at scale 1.
            var up = GetSpritesFromIndex(index);
            if (up.Item1.IsNullOrEmpty()) return;
            SetSpriteAndSize(up.Item1.Last(), up.Item2);
        }

        private (List<Sprite>, float) GetSpritesFromIndex(int idx)
        {
            if (idx >= MSSConfig.data.Count || idx < 0)
            {
                throw new IndexOutOfRangeException($"idx {idx} is out of range ");
            }

            // Example: a requested multiplier of 1.5 with no sprites, followed by an entry at 2
            // with sprites, gives those sprites at scale 0.75.
            var size = MSSConfig.data[idx].Multiplier;
            for (int i = idx; i < MSSConfig.data.Count; i++)
            {
                if (MSSConfig.data[i].sprites.IsNullOrEmpty()==false)
                {
                    return (MSSConfig.data[i].sprites, size / MSSConfig.data[i].Multiplier);
                }
            }

            // No entry from idx onward has sprites.
            return (null, 0f);
        }

        private void OnEnable()
        {
            if (!MSSConfig)
            {
                return;
            }

            var res = GetSpritesFromIndex(index);
            if (res.Item1.IsNullOrEmpty()) return;
            RefreshSprite();
            // A single frame needs no animation; the frame rate comes from the requested entry
            // even when the sprites are borrowed.
            if (res.Item1.Count > 1)
            {
                StartCoroutine(AnimateSprite(1 / MSSConfig.data[index].FPS, res.Item1));
            }
        }

        private IEnumerator AnimateSprite(float interval, List<Sprite> sprites)
        {
            // Intervals of 60 seconds or more, including an FPS of 0, yield null and so advance
            // once per rendered frame.
            var interv = interval >= 60
                ? null
                : new WaitForSeconds(interval);
            for (int i = 0;; i = (i + 1) % sprites.Count)
            {
                spr.sprite = sprites[i];
                yield return interv;
            }
        }
    }
}
