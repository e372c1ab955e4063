/*
 * Checks effect components and effect pools, either on objects built by hand or in a booted game,
 * by changing one property and reading the result back. The first test drives three tinting
 * components directly. The second registers a particle prefab and a material mapping with the
 * booted services, spawns impacts and recycles one. The third watches a spawner fill the pool over
 * frames. Only the tests that call Boot can fetch services through Global.
 */
using System.Linq;
using FMODUnity;
using NEON.Framework;
using NEON.Game;
using NEON.Game.Managers;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Jobs F4 and F5: muzzle, charge and gore effects; impact effects by material, pooled
    /// particles and spawners of pooled prefabs.
    /// </summary>
    public class EffectTests : GameTest
    {
        private static readonly Color Red = new Color(1, 0, 0);
        private static readonly Color Blue = new Color(0, 0, 1);

        /// <summary>
        /// Adds a particle system on a new child of parent, so components that search their
        /// children can find it. MainModule is a handle onto the system, so setting startColor
        /// through the local copy still changes the system.
        /// </summary>
        private static ParticleSystem System(Component parent, string name, ParticleSystem.MinMaxGradient color)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            var ps = go.AddComponent<ParticleSystem>();
            var main = ps.main;
            main.startColor = color;
            return ps;
        }

        [Fact]
        public void Gunpoint_effects_tint_single_colours_and_show_the_charge()
        {
            var flash = new GameObject("Flash").AddComponent<MuzzleFlash>();
            var plain = System(flash, "Plain", Color.white);
            // A two-colour start is expected to stay as it was after the flash turns red: mode
            // TwoColors and min still white. The single-colour system takes the red.
            var pair = System(flash, "Pair", new ParticleSystem.MinMaxGradient(Color.white, Color.black));
            var sprite = new GameObject("Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            sprite.transform.SetParent(flash.transform);
            // The sprite child takes the flash colour once this component sits on the flash
            // object.
            flash.gameObject.AddComponent<SpriteColorDelegate>();
            flash.color = Red;
            Assert.Equal(Red, plain.main.startColor.color);
            Assert.Equal(ParticleSystemGradientMode.TwoColors, pair.main.startColor.mode);
            Assert.Equal(Color.white, pair.main.startColor.colorMin);
            Assert.Equal(Red, sprite.color);

            var charge = new GameObject("Charge", typeof(Animator)).AddComponent<GunChargingFx>();
            charge.progress = 0.5f;
            // The charge progress shows up as the Animator's float parameter named progress, which
            // is why the object is created with an Animator.
            Assert.Equal(0.5f, charge.GetComponent<Animator>().GetFloat("progress"));

            var gore = new GameObject("Gore").AddComponent<FxDeadFlesh>();
            // Colours are handed out in order. The two-colour system takes Red and black as min
            // and max, so the single-colour system gets the third colour, Blue.
            gore.ParticleSystems = new[] { System(gore, "Two", new ParticleSystem.MinMaxGradient(Color.white, Color.white)), System(gore, "One", Color.white) };
            gore.SetAllColors(new[] { Red, Color.black, Blue });
            Assert.Equal((Red, Color.black), (gore.ParticleSystems[0].main.startColor.colorMin, gore.ParticleSystems[0].main.startColor.colorMax));
            Assert.Equal(Blue, gore.ParticleSystems[1].main.startColor.color);
        }

        [Fact]
        public void Impacts_play_their_materials_effect_or_the_default_and_particles_return_to_their_pool()
        {
            Boot();
            var particles = Global.GetService<ParticlePool>();
            var ice = new PhysicsMaterial2D();
            var shard = Engine.CreatePrefab("Shard", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            // The new variant's index is Count - 1. The material mapping and the later SpawnAt
            // call both name the effect by that index.
            particles.Effects.Add(new ParticlePool.Variants { Prefabs = { shard } });
            var materials = Global.GetService<MaterialEffectsManager>();
            materials.PhysMatEffects.Add(new PhysMatEffect { Mat = ice, Effects = new System.Collections.Generic.List<int> { particles.Effects.Count - 1 }, soundFX = "event:/Ice" });

            // The clone appears under the pool's transform at the hit point, turned to face the
            // normal: Vector2.up gives a z angle of 90.
            materials.SpawnEffect(ice, new Vector2(1, 2), Vector2.up, 0);
            var effect = particles.transform.Cast<Transform>().Single(t => t.name.StartsWith("Shard"));
            Assert.Equal(new Vector3(1, 2, 0), effect.position);
            Assert.Equal(90, effect.eulerAngles.z, 1);
            // A material with no mapping falls back to the Impact effect and the default bullet
            // impact sound.
            materials.SpawnEffect(new PhysicsMaterial2D(), Vector2.zero, Vector2.up, 2);
            Assert.True(particles.transform.Cast<Transform>().Single(t => t.name.StartsWith("Impact")).gameObject.activeSelf);
            Assert.Equal(new[] { "event:/Ice", "event:/SFX/Hit/Bullet/Impact" }, RuntimeManager.Played.Skip(1)); // after the spawn room's torch

            // The particle deactivates itself once it has played. Asking for the same index
            // afterwards hands back that very instance, active again, instead of a new clone.
            RunUntil(() => !effect.gameObject.activeSelf);
            Assert.Same(effect.GetComponent<PooledParticle>(), particles.SpawnAt(Vector3.zero, particles.Effects.Count - 1, 0));
            Assert.True(effect.gameObject.activeSelf);
        }

        [Fact]
        public void A_spawner_spawns_its_count_from_the_pool_at_its_interval()
        {
            Boot();
            // No prefab is assigned here, and spawns are counted as PooledTimed objects under the
            // pool manager. GetComponentsInChildren without includeInactive counts only active
            // ones. The count goes 1, 2, 3 as each 12-frame step passes an interval, then falls to
            // 2 once the first spawn has timed out and gone inactive.
            var spawner = new GameObject("Spawner").AddComponent<PooledPrefabSpawner>();
            spawner.SpawnCount = 3;
            spawner.SpawnInterval = 0.2f;
            var pool = Global.GetService<PoolsManager>();
            int Sparks() => pool.GetComponentsInChildren<PooledTimed>().Length;
            Engine.Run(2);
            Assert.Equal(1, Sparks());
            Engine.Run(12);
            Assert.Equal(2, Sparks());
            Engine.Run(12);
            Assert.Equal(3, Sparks());
            Engine.Run(12);
            Assert.Equal(2, Sparks());
        }
    }
}
