using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// A minion that trails the player in a row behind it. MinionsManager calls DealFollow and
    /// then DealSpacing every frame; with a Mover the result is its desired velocity, without one
    /// the minion is moved directly.
    /// </summary>
    public class FollowingMinionActor : MinionActor
    {
        /// <summary>
        /// Distance between row places behind the player: the first minion is this far behind, the
        /// second twice as far.
        /// </summary>
        public float FollowDistance = 1.5f;

        public float FollowHeight = 1f;

        /// <summary>
        /// Closest distance kept to the other followers.
        /// </summary>
        public float Spacing = 1f;

        /// <summary>
        /// Speed per unit of distance still to go, e.g. 4 moves at 8 units/s from 2 units away.
        /// </summary>
        public float FollowGain = 4f;

        private Mover mover;

        private void Awake()
        {
            mover = GetComponent<Mover>();
        }

        public void DealFollow()
        {
            if (!followed)
            {
                return;
            }

            var place = 1;
            for (var node = followed.FollowingMinions.First; node != null && node.Value != this; node = node.Next)
            {
                place++;
            }

            var behind = followed.isFacingRight ? -1 : 1;
            var goal = (Vector2)followed.transform.position + new Vector2(behind * FollowDistance * place, FollowHeight);
            Steer((goal - (Vector2)transform.position) * FollowGain, false);
        }

        public void DealSpacing()
        {
            if (!followed)
            {
                return;
            }

            var push = Vector2.zero;
            var passedSelf = false;
            foreach (var other in followed.FollowingMinions)
            {
                if (other == this || !other)
                {
                    passedSelf |= other == this;
                    continue;
                }

                var away = (Vector2)(transform.position - other.transform.position);
                var distance = away.magnitude;
                if (distance < Spacing)
                {
                    // Minions on the same spot part along x, the later one in the list to the right.
                    var direction = distance > 0 ? away / distance : passedSelf ? Vector2.left : Vector2.right;
                    push += direction * (Spacing - distance) * FollowGain;
                }
            }

            Steer(push, true);
        }

        private void Steer(Vector2 velocity, bool add)
        {
            if (mover)
            {
                mover.DesiredVel = add ? mover.DesiredVel + velocity : velocity;
            }
            else
            {
                transform.position += (Vector3)(velocity * Time.deltaTime);
            }
        }

        private void OnDestroy()
        {
            if (followed)
            {
                followed.RemoveMinion(this, false);
            }
        }
    }
}
