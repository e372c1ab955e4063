/*
 * Tests that boot a landed player, let the game settle, then check where its minions are by
 * asserting on transforms. Orbital minions are found across the scene and sorted by their angle
 * around the player, so index order follows the circle and the spacing and rotation checks can
 * compare neighbours. Following minions are read from the player's own linked list instead. Each
 * test calls Start first, which stores the player in the field AngleAround reads, so AngleAround
 * must not run before Start.
 */
using System.Linq;
using NEON.Game;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Job B6: the example's orbital minions circle the player, its following minions trail it.
    /// </summary>
    public class MinionTests : GameTest
    {
        private PlayerActor player;

        /// <summary>
        /// Boots the landed player and runs the engine 120 before any assertion, so the minions
        /// have moved into place; every test calls it first.
        /// </summary>
        private void Start()
        {
            player = BootLanded();
            Engine.Run(120);
        }

        private float AngleAround(Component c)
        {
            var d = c.transform.position - player.transform.position;
            // Angle in degrees from -180 to 180, counter-clockwise from the player's right; e.g. a
            // minion 2 units straight above the player gives Atan2(2, 0) = 90.
            return Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
        }

        [Fact]
        public void Orbital_minions_circle_the_player_evenly_and_come_along_when_it_moves()
        {
            Start();
            var orbitals = Object.FindObjectsOfType<OrbitalMinionActor>().OrderBy(AngleAround).ToArray();
            Assert.Equal(3, orbitals.Length);
            foreach (var minion in orbitals)
                Assert.Equal(2f, Vector2.Distance(minion.transform.position, player.transform.position), 1);
            // Three evenly spaced minions differ by 360 / 3 = 120 degrees; sorting by angle makes
            // orbitals[1] the next one counter-clockwise from orbitals[0], and precision 0
            // compares to the nearest degree.
            Assert.Equal(120f, AngleAround(orbitals[1]) - AngleAround(orbitals[0]), 0);

            var before = AngleAround(orbitals[0]);
            Engine.Run(30);
            // Mathf.Repeat wraps the difference into 0..360, so a step across the seam, e.g. from
            // 170 to -160 (a raw -330), still reads 30.
            Assert.Equal(30f, Mathf.Repeat(AngleAround(orbitals[0]) - before, 360), 0);

            player.transform.position += Vector3.left * 6;
            Engine.Run(60);
            foreach (var minion in orbitals)
                Assert.Equal(2f, Vector2.Distance(minion.transform.position, player.transform.position), 1);

            Object.Destroy(orbitals[0].gameObject);
            Engine.Run(1);
            // After one run the manager's list holds 2, so a destroyed minion does not stay in it.
            Assert.Equal(2, player.GetComponent<OrbitalMinionManager>().Minions.Count);
        }

        [Fact]
        public void Following_minions_trail_behind_the_player_in_a_row_and_part_when_crowded()
        {
            Start();
            var (first, second) = (player.FollowingMinions.First.Value, player.FollowingMinions.Last.Value);
            var at = player.transform.position;
            // With the player facing right, the first follower sits 1.5 behind and the second 3
            // behind, and the first is 1 unit higher.
            Assert.Equal(at.x - 1.5f, first.transform.position.x, 1);
            Assert.Equal(at.x - 3f, second.transform.position.x, 1);
            Assert.Equal(at.y + 1f, first.transform.position.y, 1);

            player.isFacingRight = false;
            Engine.Run(90);
            Assert.Equal(at.x + 1.5f, first.transform.position.x, 1);
            Assert.Equal(at.x + 3f, second.transform.position.x, 1);

            // Zero follow distance and a shared position make the two followers overlap; after 90
            // runs the second is expected more than 0.5 to the right of the first.
            first.FollowDistance = second.FollowDistance = 0;
            second.transform.position = first.transform.position;
            Engine.Run(90);
            Assert.True(second.transform.position.x - first.transform.position.x > 0.5f);

            // Removing with true clears the minion's Target and leaves one follower in the list.
            player.RemoveMinion(second, true);
            Assert.Null(second.Target);
            Assert.Single(player.FollowingMinions);
        }
    }
}
