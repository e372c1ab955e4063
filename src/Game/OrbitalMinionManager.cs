/*
 * Keeps minions circling the player. Each frame the list is spread evenly around a circle of
 * Radius that turns by RotationSpeed degrees per second, and each minion eases toward its slot.
 * Easing speeds up with the player's velocity, so minions keep pace while the player moves.
 */
using System;
using System.Collections.Generic;
using NEON.Framework;
using NEON.Game.LootSystem;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace NEON.Game
{
    public class OrbitalMinionManager : MonoBehaviour
    {
        private float LerpValue = 1f;
        /// <summary>
        /// List order sets each minion's slot around the circle.
        /// </summary>
        public LinkedList<OrbitalMinionActor> Minions = new LinkedList<OrbitalMinionActor>();
        public float Radius = 4.0f; // 圆周的半径
        public float RotationSpeed = 60.0f; // 旋转速度（度/秒）

        public bool DrawGizmos;

        [Range(0.0f, 3.0f)]
        public float IntervalDistance;

        private float rotationOffset = 0;
        private float segmentAngleTotal;
        // Update is called once per frame
        void Update()
        {
            int minionCount = Minions.Count;
            if (minionCount == 0)
            {
                return;
            }

            // Four minions give 90 degrees per slot: the first sits at 90 plus the offset and the
            // last at 360 plus the offset.
            float segmentAngle = 360f / minionCount;
            segmentAngleTotal = 0;

            rotationOffset += Time.deltaTime * RotationSpeed;

            // Needs a PlayerActor on the same object.
            var velociy = transform.GetComponent<PlayerActor>().rb.velocity;

            float amp = velociy.magnitude;
            
            foreach (var minion in Minions)
            {
                segmentAngleTotal += segmentAngle;
                // Above speed 1 the factor is speed times frame time over IntervalDistance; for
                // example, 10, 0.02 and 0.5 give 0.4. Otherwise it is 6 times frame time.
                if (amp > 1.0f)
                {
                    LerpValue = amp * Time.deltaTime / IntervalDistance;
                }
                else
                {
                    LerpValue = 6f * Time.deltaTime;

                }

                // 计算物体的位置
                Vector3 pos = transform.position + Quaternion.Euler(0, 0, segmentAngleTotal + rotationOffset) *
                              new Vector3(0, Radius, 0);
                // The slot is the point Radius above the centre, rotated about Z by the slot angle
                // plus the offset; Lerp clamps a factor above 1, which snaps the minion there.
                minion.transform.position = Vector3.Lerp(minion.transform.position, pos, LerpValue);
            }
        }

        public void ResetAllOrbitalPosition()
        {
            // Places minions directly on their slots with no easing, using the current offset.
            float segmentAngle = 360f / (Minions.Count);

            foreach (var minion in Minions)
            {
                segmentAngleTotal += segmentAngle;
                Vector3 pos = transform.position + Quaternion.Euler(0, 0, segmentAngleTotal + rotationOffset) *
                              new Vector3(0, Radius, 0);
                minion.transform.position = pos;
            }
        }

        void OnDrawGizmos()
        {
            // Editor view of the circle and a line to each slot.
            if (DrawGizmos)
            {
                // 绘制圆周
                Gizmos.DrawWireSphere(transform.position, Radius);

                // 绘制物体的位置
                int minionCount = Minions.Count;
                if (minionCount == 0)
                {
                    return;
                }

                float segmentAngle = 360f / minionCount;
                float segmentAngleTotal = 0;

                foreach (var minion in Minions)
                {
                    segmentAngleTotal += segmentAngle;
                    Vector3 pos = transform.position + Quaternion.Euler(0, 0, segmentAngleTotal + rotationOffset) *
                                  new Vector3(0, Radius, 0);
                    Gizmos.DrawLine(transform.position, pos);
                }
            }
        }
    }
}
