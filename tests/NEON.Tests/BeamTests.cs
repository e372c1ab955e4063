/*
 * Fires the player's beam launcher in its held, instant and Bezier modes and checks where each
 * beam ends, how much damage it deals and how it goes away. A hand-built ParticleMode beam is also
 * checked, along with the spline, Bezier and trailing-line helpers the beams draw with. Start
 * boots the game and keeps the player's beam launcher, which each beam test reconfigures before
 * firing.
 */
using System.Collections.Generic;
using System.Linq;
using NEON.Framework;
using NEON.Game;
using NEON.Game.Beams;
using NEON.Game.Launchers;
using NEON.Game.Managers;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Jobs G1 and G2: the beam launcher and the beams' modes.
    /// </summary>
    public class BeamTests : GameTest
    {
        /// <summary>
        /// A beam whose hit buffer a test can leave a stale hit in.
        /// </summary>
        private class ProbeBeam : Beam
        {
            /// <summary>
            /// Writes into slot 5 of the beam's hit buffer, so a test can leave a hit there that no
            /// cast of the beam produced.
            /// </summary>
            public void LeaveInBuffer(RaycastHit2D hit) => hits[5] = hit;
        }

        private PlayerActor player;
        private BeamLauncher launcher;

        private void Start()
        {
            player = BootWithoutWalker();
            launcher = player.Gun.GetComponentInChildren<BeamLauncher>();
        }

        /// <summary>
        /// Unity's destroyed-object equality lets tests use these results, or Assert.False on a
        /// single beam, to see whether a beam is gone.
        /// </summary>
        private static Beam[] Beams() => Object.FindObjectsOfType<Beam>();

        private static Vector3 End(Beam beam)
        {
            var line = beam.GetComponent<LineRenderer>();
            // The last point of the beam's line is where the beam ends.
            return line.GetPosition(line.positionCount - 1);
        }

        [Fact]
        public void A_held_beam_stops_at_the_first_hitbox_hurts_it_each_frame_and_shrinks_away_when_released()
        {
            Start();
            var near = DamageTests.Monster(new Vector2(7, 0.8f));
            var far = DamageTests.Monster(new Vector2(9, 0.8f));
            launcher.StartCoroutine(launcher._Attack(Vector2.right));
            Engine.Run(30);
            var beam = Beams().Single();
            Assert.True(player.LockDirectionWhileShooting);
            // The near monster's hitbox at x 7 stops the beam between x 6 and 7, before it reaches
            // the far monster.
            Assert.InRange(End(beam).x, 6, 7);
            var hp = near.CurrentHp;
            Engine.Run(10);
            // Ten more steps cost the near monster ten times the launcher's damage, to three
            // decimal places, while the far one keeps all 100 hp.
            Assert.Equal(hp - 10 * launcher.Damage, near.CurrentHp, 3);
            Assert.Equal(100, far.CurrentHp);

            launcher.EndAttack();
            Engine.Run(3);
            // Three steps after release, the line is already thinner than the width of texture
            // spec 0.
            Assert.True(beam.GetComponent<LineRenderer>().widthMultiplier < beam.GetRealWidthByIndex(0));
            RunUntil(() => !beam);
            Assert.False(player.LockDirectionWhileShooting);
            // A particle whose name starts with "BeamFade" is left in the particle pool when the
            // beam ends.
            Assert.Contains(Global.GetService<ParticlePool>().GetComponentsInChildren<PooledParticle>(), p => p.name.StartsWith("BeamFade"));
        }

        [Fact]
        public void An_instant_beam_hits_once_along_its_range_and_is_gone()
        {
            Start();
            var near = DamageTests.Monster(new Vector2(7, 0.8f));
            launcher.BeamModes = BeamModes.InstantMode;
            launcher.Damage = 10;
            launcher.StartCoroutine(launcher._Attack(Vector2.right));
            // The instant beam exists as soon as the coroutine starts, before any step has run.
            var beam = Beams().Single();
            Assert.InRange(End(beam).x, 6, 7);
            Engine.Run(20);
            // A single 10-point hit takes 100 down to 90, and the beam is destroyed afterwards.
            Assert.Equal(90, near.CurrentHp);
            Assert.False(beam);
        }

        [Fact]
        public void A_bezier_beam_runs_from_the_muzzle_on_the_launchers_nodes()
        {
            Start();
            launcher.BeamModes = BeamModes.BezierNodesMode;
            launcher.BezierNodes = 3;
            launcher.StartCoroutine(launcher._Attack(Vector2.right));
            Engine.Run(20);
            var beam = Beams().Single();
            Assert.Equal(3, beam.BezierNodes);
            var line = beam.GetComponent<LineRenderer>();
            Assert.Equal(beam.transform.position, line.GetPosition(0));
            // The line starts exactly at the beam's own position and ends more than one unit
            // further right.
            Assert.True(End(beam).x > beam.transform.position.x + 1);
        }

        [Fact]
        public void A_particle_trail_takes_only_the_real_hits_of_its_cast()
        {
            Start();
            // This monster at (−8, 5) is only reachable by the earlier cast below, never by the
            // trail fired from (4, 0.8).
            var stale = DamageTests.Monster(new Vector2(-8, 5));
            var ghost = new GameObject("Ghost", typeof(BoxCollider2D)).AddComponent<Hitbox>();
            // Layer 4 is the built-in Water layer that the trail's HitLayer mask selects.
            ghost.gameObject.layer = 4;
            ghost.transform.position = new Vector3(6, 0.8f, 0);

            var go = new GameObject("Trail", typeof(LineRenderer));
            go.SetActive(false);
            go.transform.position = new Vector3(4, 0.8f, 0);
            var beam = go.AddComponent<ProbeBeam>();
            beam.FiringParticle = new GameObject("Firing").AddComponent<ParticleSystem>();
            beam.hitParticle = new GameObject("Hit").AddComponent<ParticleSystem>();
            beam.hitParticleSpec = new[] { new HitParticleSize { scale = 1, Particle = beam.hitParticle } };
            beam.TextureSpecs = new[] { new BeamTextureSpec { PixelHeight = 8 } };
            beam.BeamModes = BeamModes.ParticleMode;
            beam.HitLayer = LayerMask.GetMask("Water");
            beam.range = 10;
            beam.Speed = 20;
            beam.Width = 1;
            beam.Damage = 5;
            beam.dinfo.targetFilter = Factions.Environment | Factions.Monster;
            var earlier = new RaycastHit2D[1];
            // A cast along y 5 hits the monster's hitbox, giving a real RaycastHit2D that is then
            // left in the trail's hit buffer.
            Physics2D.CircleCastNonAlloc(new Vector2(-10, 5), 0.5f, Vector2.right, earlier, 5, LayerMask.GetMask("Water"));
            Assert.NotNull(earlier[0].collider);
            beam.LeaveInBuffer(earlier[0]);
            go.SetActive(true);
            Engine.Run(40);
            // The stale hit costs the monster nothing, so the trail uses only the hits from its
            // own casts, while its line still gets more than two points.
            Assert.Equal(100, stale.CurrentHp);
            Assert.True(beam.GetComponent<LineRenderer>().positionCount > 2);
        }

        [Fact]
        public void Splines_pass_through_their_ends_and_trailing_lines_follow_their_source()
        {
            var points = new List<Vector3> { Vector3.zero, new Vector3(1, 1, 0), new Vector3(2, 0, 0) };
            // Three points with four samples per segment give 2 × 4 + 1 = 9 samples, with the
            // control points at indices 0, 4 and 8.
            var spline = new CatmullRom(points, 4, false).GetPoints();
            Assert.Equal(9, spline.Length);
            Assert.Equal(points[1], spline[4].position);
            Assert.Equal(points[2], spline[8].position);
            // Each normal is its tangent turned a quarter turn counter-clockwise.
            Assert.Equal(new Vector3(-spline[4].tangent.y, spline[4].tangent.x, 0), spline[4].normal);
            var nodes = new List<Vector2> { Vector2.zero, new Vector2(1, 2), new Vector2(2, 0) };
            // Quadratic Bezier at t 0.5: 0.25·(0, 0) + 0.5·(1, 2) + 0.25·(2, 0) = (1, 1).
            Assert.Equal(new Vector2(1, 1), Bezier.EvaluateNonAlloc(0.5f, nodes));
            Assert.Equal(nodes[2], Bezier.EvaluateNonAlloc(1, nodes));

            var source = new GameObject("Source").AddComponent<LineRenderer>();
            source.positionCount = 3;
            source.SetPositions(points.ToArray());
            var go = new GameObject("Aux");
            go.SetActive(false);
            var aux = go.AddComponent<FollowAuxBeam>();
            aux.SyncingLineRenderer = source;
            aux.SyncSpeed = 6;
            // The follower is activated only after its source and speed are set, so it starts up
            // with both in place.
            go.SetActive(true);
            source.SetPosition(0, new Vector3(0, 5, 0));
            source.SetPosition(2, new Vector3(2, 5, 0));
            Engine.Run(1);
            var line = go.GetComponent<LineRenderer>();
            Assert.Equal(new Vector3(0, 5, 0), line.GetPosition(0));
            // After one step the first point matches the source exactly, but the last one has only
            // moved partway from y 0 toward y 5.
            Assert.InRange(line.GetPosition(2).y, 0.01f, 4.99f);

            var mesh = new Mesh();
            line.widthMultiplier = 2;
            line.BakeMesh(mesh, true);
            // Three line points give two vertices each, 6 in all, and four triangles, which is 12
            // indices.
            Assert.Equal(6, mesh.vertices.Length);
            Assert.Equal(12, mesh.triangles.Length);
        }
    }
}
