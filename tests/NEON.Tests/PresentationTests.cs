/*
 * Exercises the presentation helpers: state-machine behaviours that play FMOD events or change a
 * music parameter, particle collisions that play a sound only when the impact is fast enough,
 * animator helpers, size-indexed sprites and prefabs, Cinemachine camera extensions and random
 * cards. Each test either boots the game or builds its own objects, then drives frames with
 * Engine.Run. It checks FMOD activity through RuntimeManager.Played and the captured log. Animated
 * is the shared factory for animators, and it attaches behaviours while the object is inactive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cards;
using Cinemachine;
using FMODUnity;
using NEON.Framework;
using NEON.Game;
using NEON.Game.Audio;
using NEON.Game.Cameras;
using NEON.Game.Managers;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace NEON.Tests
{
    /// <summary>
    /// Jobs K1 to K4: sounds on states and particle collisions, animator helpers, sized sprites and
    /// prefabs, camera helpers and cards.
    /// </summary>
    public class PresentationTests : GameTest
    {
        /// <summary>
        /// Builds an animator on a sprite-rendered object with the given behaviours. The object is
        /// switched off while the animator and its behaviours are attached, and only then set to
        /// the requested state. An active animator therefore enters its default state with the
        /// behaviours already in place, which the first test counts as one sound play.
        /// </summary>
        private static Animator Animated(string name, bool active, params StateMachineBehaviour[] behaviours)
        {
            var go = new GameObject(name, typeof(SpriteRenderer));
            go.SetActive(false);
            var animator = go.AddComponent<Animator>();
            animator.behaviours.AddRange(behaviours);
            go.SetActive(active);
            return animator;
        }

        [Fact]
        public void Entering_a_state_plays_its_sound_and_sets_the_music_and_fast_drops_sound_where_they_land()
        {
            // Music has to be playing an event first, so the music-parameter behaviour has
            // something to change; the log later shows the Calm parameter set on this event.
            Boot();
            Global.GetService<NeonMusic>().AttemptToPlay("event:/Music/Test");
            var sound = ScriptableObject.CreateInstance<PlayFmodOnStateEnter>();
            sound.SoundEvent = "event:/Bell";
            // The parameter travels with each play and shows up in the log as Pitch=2.
            sound.EventParam["Pitch"] = 2;
            var music = ScriptableObject.CreateInstance<NeonMusicChangeParam>();
            (music.eventParam, music.paramValue) = ("Calm", 0.5f);
            var bell = Animated("Bell", true, sound, music);
            bell.Play("Ring");
            // There are two plays: one when activation enters the default state and one from
            // Play("Ring"). The music parameter is set between them, as the logged order shows.
            Assert.Equal(2, RuntimeManager.Played.Count(p => p == "event:/Bell"));
            AssertLogged("FMOD play event:/Bell instance Pitch=2", "FMOD set event:/Music/Test Calm=0.5", "FMOD play event:/Bell instance Pitch=2");

            // Two drips fall from height 6 to the ground at y = 0. With the default gravity and
            // modifier 1, a six-unit fall lands at roughly 11 units per second. That clears the
            // threshold of 5 for Drop-3 but not the threshold of 50 for Drop-8, so only Drop-3
            // plays, at its landing point.
            foreach (var (x, threshold) in new[] { (-3f, 5f), (-8f, 50f) })
            {
                var drip = new GameObject("Drip").AddComponent<ParticleSystem>();
                drip.transform.position = new Vector3(x, 6, 0);
                var main = drip.main;
                (main.loop, main.startSpeed, main.gravityModifier) = (true, 0, 1);
                var collision = drip.collision;
                collision.enabled = true;
                var play = drip.gameObject.AddComponent<PlayOnParticleCollision>();
                (play.ev, play.SpeedThreshold) = ($"event:/Drop{x}", threshold);
                drip.Play();
            }

            // Ninety frames give the particles time to fall and hit the ground.
            Engine.Run(90);
            Assert.Contains("FMOD play event:/Drop-3 at (-3.00, 0.00, 0.00)", Log.ToString());
            Assert.DoesNotContain("event:/Drop-8", RuntimeManager.Played);
        }

        [Fact]
        public void Animator_helpers_roll_flicker_time_and_keep_their_state()
        {
            Boot();
            // On each entry to the rolled state, the two gamble behaviours write a _Begin float in
            // [0, 1] and an integer _result. Forty rolls are expected to produce every result from
            // 0 to 3.
            var gamble = Animated("Gamble", true, ScriptableObject.CreateInstance<SetGambleRandom>(),
                ScriptableObject.CreateInstance<SetGambleRandomResult>());
            var results = new HashSet<int>();
            // Play runs in the increment clause, so the first pass reads the values written when
            // activation entered the default state.
            for (var i = 0; i < 40; i++, gamble.Play("Roll"))
            {
                Assert.InRange(gamble.GetFloat("_Begin"), 0, 1);
                results.Add(gamble.GetInteger("_result"));
            }
            Assert.Equal(new[] { 0, 1, 2, 3 }, results.OrderBy(r => r));

            var light = Animated("Light", true).gameObject.AddComponent<LightRandomSwitch>();
            (light.MinT, light.MaxT, light.lightSwitch) = (0.5f, 0.5f, true);
            Engine.Run(2);
            Assert.True(light.GetComponent<Animator>().GetBool("_switch"));
            Engine.Run(40);
            Assert.False(light.lightSwitch);
            Engine.Run(40);
            Assert.True(light.lightSwitch);
            Assert.False(light.GetComponent<Animator>().GetBool("_switch"));

            // One frame runs before SetLastTime, so the newly added component has started. With
            // LastTime 2, the animator's duration float is expected to read 0.5.
            var timed = light.gameObject.AddComponent<LastTimeControl>();
            timed.LastTime = 2;
            Engine.Run(1);
            timed.SetLastTime();
            Assert.Equal(0.5f, timed.Anim.GetFloat("duration"));

            // Both animators share one Hum behaviour, and each plays it on first activation,
            // giving two plays. After a disable and enable cycle only one more play is expected.
            // That fits the plain animator restarting its state while the one with
            // KeepAnimatorStateOnDisable keeps it.
            var sound = ScriptableObject.CreateInstance<PlayFmodOnStateEnter>();
            sound.SoundEvent = "event:/Hum";
            var kept = Animated("Kept", true, sound);
            kept.gameObject.AddComponent<KeepAnimatorStateOnDisable>();
            var plain = Animated("Plain", true, sound);
            foreach (var animator in new[] { kept, plain })
            {
                animator.gameObject.SetActive(false);
                animator.gameObject.SetActive(true);
            }

            Assert.Equal(3, RuntimeManager.Played.Count(p => p == "event:/Hum"));
            // End is expected to destroy the component. Unity applies destruction after the frame,
            // and a destroyed object then compares false.
            timed.End();
            Engine.Run(1);
            Assert.False(timed);
        }

        [Fact]
        public void A_sized_sprite_borrows_a_larger_entrys_art_at_its_scale_and_a_sized_prefab_spawns_its_entry()
        {
            Boot();
            var (small, large) = (new Sprite { name = "Small" }, new Sprite { name = "Large" });
            // There are three size entries at multipliers 1, 1.5 and 2. The middle entry has no
            // sprites, so a size that lands on it must borrow art from the larger entry.
            var config = ScriptableObject.CreateInstance<MultiSizedSpriteConfig>();
            config.data.Add(new MSSEntry { Multiplier = 1, sprites = new List<Sprite> { small } });
            config.data.Add(new MSSEntry { Multiplier = 1.5f });
            config.data.Add(new MSSEntry { Multiplier = 2, sprites = new List<Sprite> { large } });
            var go = new GameObject("Sized");
            // The config is set while the object is inactive so it is in place before the
            // component first runs. Activation then shows the first entry's sprite.
            go.SetActive(false);
            var sized = go.AddComponent<MultiSizedSprite>();
            sized.MSSConfig = config;
            go.SetActive(true);
            Assert.Same(small, go.GetComponent<SpriteRenderer>().sprite);
            // Size 1.4 is expected to map to the spriteless 1.5 entry. The 2.0 entry's sprite is
            // shown instead, scaled by 1.5 / 2 = 0.75 so it keeps the 1.5 size.
            sized.SetSizeIndex(sized.SizeToIndex(1.4f));
            Assert.Same(large, go.GetComponent<SpriteRenderer>().sprite);
            Assert.Equal(0.75f, go.transform.localScale.x, 3);
            // Size 1.8 maps to the last entry, index 2.
            Assert.Equal(2, sized.SizeToIndex(1.8f));

            var prefabs = ScriptableObject.CreateInstance<MultiSizePrefabConfig>();
            prefabs.data.AddRange(new[] { Engine.CreatePrefab("SmallFx"), Engine.CreatePrefab("LargeFx") });
            var holder = new GameObject("Fx");
            holder.SetActive(false);
            var fx = holder.AddComponent<MultiSizePrefab>();
            fx.MSPConfig = prefabs;
            // The index is chosen while the holder is inactive. Spawning happens on activation and
            // yields a single LargeFx clone as the only child.
            fx.SetSizeIndex(1);
            holder.SetActive(true);
            Assert.Equal("LargeFx(Clone)", holder.transform.GetChild(0).name);
            // Deactivating is expected to destroy the spawned clone; the extra frame lets the
            // deferred destroy finish before the child count is checked.
            holder.SetActive(false);
            Engine.Run(1);
            Assert.Equal(0, holder.transform.childCount);
        }

        [Fact]
        public void Camera_helpers_reach_the_active_virtual_camera_and_cards_are_drawn_from_the_deck()
        {
            // No boot is needed here, because the camera helpers only use a camera, a brain and a
            // virtual camera. Without a CinemachineBrain the lookup returns null.
            var camera = new GameObject("Camera").AddComponent<Camera>();
            Assert.Null(camera.GetCinemachineCamera());
            var brain = camera.gameObject.AddComponent<CinemachineBrain>();
            var rig = new GameObject("Rig", typeof(CinemachineConfiner2D)).AddComponent<CinemachineVirtualCameraBase>();
            // The flag starts true so the test can see SetCinemachinePosition clear it. A cleared
            // flag makes Cinemachine cut to the new position instead of damping from the old
            // state.
            rig.PreviousStateIsValid = true;
            brain.ActiveVirtualCamera = rig;
            camera.SetCinemachinePosition(new Vector3(4, 5, -10));
            Assert.Equal(new Vector3(4, 5, -10), rig.transform.position);
            Assert.False(rig.PreviousStateIsValid);
            // The confiner is looked up on the brain's active virtual camera, whose object was
            // created with one.
            Assert.Same(rig.GetComponent<CinemachineConfiner2D>(), camera.GetCinemachineConfiner2D());

            for (var i = 0; i < 20; i++)
            {
                // Every random card must have a defined suit and face, and converting a card to
                // float gives its face's numeric value.
                var card = Card.Random;
                Assert.True(Enum.IsDefined(typeof(Suit), card.suit) && Enum.IsDefined(typeof(Face), card.face));
                Assert.Equal((int)card.face, (float)card);
            }
        }
    }
}
