/*
 * Checks that the attribute set computes formulas from fixed values, lets a fixed value replace a
 * formula, and throws or stores a default when a key is unknown. It also checks the string-based
 * player-state handles against the booted player's attributes.
 */
using System;
using NEON.Framework;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Job A5: attribute sets with formulas, and the player-state handles.
    /// </summary>
    public class AttriTests : GameTest
    {
        [Fact]
        public void Formulas_are_computed_from_the_fixed_values_which_shadow_them()
        {
            var a = new Attri();
            a.Set("Base", 4);
            a.Formulas["Damage"] = "base * 2 + 1";
            // "base" in the formula resolves to the value set as "Base", so with Base 4 the
            // formula gives 4 × 2 + 1 = 9, and with Base 10 it gives 21.
            Assert.Equal(9d, a.Get("Damage"));
            a.Set("Base", 10);
            Assert.Equal(21d, a.Get("Damage"));

            // Setting a fixed value under a formula's name shadows that formula from then on.
            a.Set("Damage", 3);
            Assert.Equal(3d, a["Damage"]);
            // The integer accessor truncates: 2.9 reads as 2.
            Assert.Equal(2, new Attri { FixedValues = { ["x"] = 2.9 } }.i("x"));
        }

        [Fact]
        public void Unknown_keys_throw_and_the_default_is_stored_on_failure()
        {
            var a = new Attri();
            Assert.Throws<Exception>(() => a.Get("Speed"));
            // A default given on a miss is returned and stored, so the next Get without a default
            // finds 5.
            Assert.Equal(5d, a.Get("Speed", 5));
            Assert.Equal(5d, a.Get("Speed"));

            a.Formulas["Broken"] = "missing + 1";
            // A formula naming an unknown key falls back to the default, and that default is
            // stored as the key's fixed value.
            Assert.Equal(1d, a.Get("Broken", 1));
            Assert.Equal(1d, a.FixedValues["Broken"]);
        }

        [Fact]
        public void Player_state_handles_read_and_write_the_player_attributes()
        {
            Engine.Start("BootBattle");
            // A handle is made from an attribute name by an implicit conversion; after two
            // increments and one decrement the coin count, which starts at 0 after BootBattle, is
            // 1.
            PlayerStateInt coins = "Coin";
            coins++;
            coins++;
            coins--;
            Assert.Equal(1, (int)coins);
            PlayerStateFloat speed = "FinalBulletSpeedMult";
            speed.Set(1.5f);
            Assert.Equal(1.5d, Global.PlayerState.attrs["FinalBulletSpeedMult"]);
            Assert.Equal(6, (int)(PlayerStateInt)"MaxHearts");
        }
    }
}
