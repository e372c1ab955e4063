/*
 * Drives the example player's Hearts with hand-built hits after a boot, then reads back its string
 * form, its hearts count and the saved attributes. ToString shows a full heart as H, a half heart
 * as h and a shield as s, so six half hearts and one shield read HHHs. Tests that need
 * back-to-back hits set HurtInvincibilityTime to 0 to lift the cool-down.
 */
using System.Collections.Generic;
using NEON.Framework;
using NEON.Game;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Job C2: the example player's Hearts (6 half hearts, shields up to 6, a cool-down of 1 s of
    /// real time), and the rules of its damage level, luck rolls and blocks.
    /// </summary>
    public class HeartsTests : GameTest
    {
        private PlayerActor player;
        private Hearts hearts;

        private void BootPlayer()
        {
            player = Boot().Player;
            hearts = player.GetComponent<Hearts>();
        }

        /// <summary>
        /// One point of damage aimed at the player's faction; only the damage type varies.
        /// </summary>
        private static DamageInfo Hit(DamageType type = DamageType.Bullet) =>
            new DamageInfo { damage = 1, damageType = type, targetFilter = Factions.Player };

        private static NEONPlayerState State => (NEONPlayerState)Global.PlayerState;

        [Fact]
        public void The_player_loses_shields_before_hearts_is_refused_inside_the_cool_down_and_dies_once()
        {
            BootPlayer();
            var deaths = new List<Component>();
            hearts.OnDeathEvent.AddListener(deaths.Add);
            hearts.AddShield(1);
            Assert.Equal("HHHs", hearts.ToString());

            // The shield takes the first hit, so the hearts stay at HHH.
            Assert.True(hearts.TakeDamage(Hit()));
            Assert.Equal("HHH", hearts.ToString());
            // 30 frames fall inside the cool-down, so the hit is refused. 31 more frames, 61 in
            // all, pass it, and the next hit removes a half heart.
            Engine.Run(30);
            Assert.False(hearts.TakeDamage(Hit()));
            Engine.Run(31);
            Assert.True(hearts.TakeDamage(Hit()));
            Assert.Equal("HHh", hearts.ToString());
            AssertLogged("Player Hurt", "Player Hurt");

            // With one half heart left, the next hit kills: the CurrentHearts attribute drops to 0
            // and the death event fires once. A later hit is refused and raises no second death.
            hearts.currentHearts = 1;
            Engine.Run(61);
            Assert.True(hearts.TakeDamage(Hit()));
            Assert.Equal(0, Global.PlayerState.attrs.i("CurrentHearts"));
            Assert.Single(deaths);
            Engine.Run(61);
            Assert.False(hearts.TakeDamage(Hit()));
            Assert.Single(deaths);
            AssertLogged("Player Dead");
        }

        [Fact]
        public void Hits_for_monsters_on_a_god_like_or_blocking_player_cost_nothing()
        {
            BootPlayer();
            Global.PlayerState.attrs.Set("HurtInvincibilityTime", 0);
            // A hit whose filter leaves out the player's faction is not taken.
            Assert.False(hearts.TakeDamage(new DamageInfo { damage = 1, targetFilter = Factions.Monster | Factions.Environment }));
            hearts.isGodLike = true;
            Assert.False(hearts.TakeDamage(Hit()));
            hearts.isGodLike = false;

            // Blocking melee turns a melee hit into one that is taken but costs nothing, yet a
            // bullet still removes a half heart, 6 to 5. Blocking damage then stops the bullet
            // too.
            player.isBlockingMelee = true;
            Assert.True(hearts.TakeDamage(Hit(DamageType.Melee)));
            Assert.Equal(6, hearts.currentHearts);
            Assert.True(hearts.TakeDamage(Hit()));
            Assert.Equal(5, hearts.currentHearts);

            player.isBlockingMelee = false;
            player.isBlockingDamage = true;
            Assert.True(hearts.TakeDamage(Hit()));
            Assert.Equal(5, hearts.currentHearts);
        }

        [Fact]
        public void Damage_doubles_past_level_4_and_with_DoubleDamage_and_luck_tilts_the_random_rolls()
        {
            BootPlayer();
            Global.PlayerState.attrs.Set("HurtInvincibilityTime", 0);
            // At level 5 the damage level is 2. DoubleDamage raises it to 4, and Constant1Damage
            // brings it back to 2 even with DoubleDamage still set.
            Global.Gamestate.attrs.Set("Level", 5);
            Assert.Equal(2, hearts.DamageLevel);
            State.DoubleDamage = true;
            Assert.Equal(4, hearts.DamageLevel);
            State.Constant1Damage = true;
            Assert.Equal(2, hearts.DamageLevel);
            State.DoubleDamage = false;

            State.RandomDamageLevel = true;
            // With luck 10 every random roll comes out 0, so twenty accepted hits leave all six
            // half hearts. Luck -10 gives 2, and luck 0 spreads the rolls over 0, 1 and 2 across a
            // hundred tries.
            Global.PlayerState.attrs.Set("Luck", 10);
            for (var i = 0; i < 20; i++)
                Assert.True(hearts.TakeDamage(Hit()));
            Assert.Equal(6, hearts.currentHearts);

            Global.PlayerState.attrs.Set("Luck", -10);
            Assert.Equal(2, hearts.DamageLevel);
            Global.PlayerState.attrs.Set("Luck", 0);
            var rolls = new HashSet<int>();
            for (var i = 0; i < 100; i++)
                rolls.Add(hearts.DamageLevel);
            Assert.Equal(new HashSet<int> { 0, 1, 2 }, rolls);
        }

        [Fact]
        public void An_unkillable_player_keeps_one_heart()
        {
            BootPlayer();
            Global.PlayerState.attrs.Set("HurtInvincibilityTime", 0);
            var deaths = 0;
            hearts.OnDeathEvent.AddListener(c => deaths++);
            // The Cheat2 action, processed in one step, makes the player unkillable. Hits then
            // stop at one half heart and raise no death.
            Rewired.ReInput.PressAction("Cheat2");
            Engine.Step();
            Assert.True(hearts.UnKillable);

            hearts.currentHearts = 1;
            hearts.TakeDamage(Hit());
            hearts.TakeDamage(Hit());
            Assert.Equal(1, hearts.currentHearts);
            Assert.Equal(0, deaths);
        }
    }
}
