/*
 * Checks a monster's HitPoints, hit routing through hitboxes and elements, and the booted training
 * dummy, against the damage rules they share: which side a hit is meant for, god-like targets,
 * wound modifiers, stuns and overheating. Monster builds a hovering test monster in the spawn
 * room, Child adds named sub-objects, and Hit makes a plain DamageInfo. Each test boots the game
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using FMODUnity;
using NEON.Framework.GamePlay;
using NEON.Game;
using NEON.Game.Elements;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Jobs C1, C3 and C6: a monster's HitPoints, hit routing through hitboxes and elements, the
    /// training dummy; and the rules they rest on (sides, god-like targets, wound modifiers).
    /// </summary>
    public class DamageTests : GameTest
    {
        private static readonly Color Red = new Color(1, 0, 0);

        /// <summary>
        /// Records the events the game sends its behaviour tree.
        /// </summary>
        public class TreeEvents : MonoBehaviour
        {
            /// <summary>
            /// The names of the events the game has sent, in the order they arrived.
            /// </summary>
            public readonly List<string> Sent = new List<string>();

            /// <summary>
            /// Private, so it can only be reached by calling it by name; recording here lets a test
            /// see that "Die" was sent.
            /// </summary>
            private void SendEvent(string name) => Sent.Add(name);
        }


        /// <summary>
        /// A monster placed in the spawn room as a level designer would: a red sprite with its
        /// animator, a hitbox on layer 4, HitPoints, a tree and a Mover without gravity (it hovers,
        /// so place it above the example's bodies, e.g. at y 5).
        /// </summary>
        internal static HitPoints Monster(Vector2 at, float hp = 100, params System.Type[] more)
        {
            var go = new GameObject("Monster");
            // Kept inactive until every component is added, so Awake on each one runs only once
            // the whole monster has been built.
            go.SetActive(false);
            go.transform.SetParent(SpawnRoom.transform, false);
            go.transform.position = at;
            go.layer = LayerMask.NameToLayer("Monster");
            go.AddComponent<BoxCollider2D>();
            Child(go, "Sprite", typeof(SpriteRenderer), typeof(Animator)).GetComponent<SpriteRenderer>().color = Red;
            var box = Child(go, "Hitbox", typeof(BoxCollider2D));
            // The hitbox child sits on layer 4, the built-in Water layer, and is a trigger.
            box.layer = 4;
            box.GetComponent<BoxCollider2D>().isTrigger = true;
            go.AddComponent<BehaviorTree>();
            go.AddComponent<TreeEvents>();
            go.AddComponent<Mover>().HasGravity = false;
            var points = go.AddComponent<HitPoints>();
            points.CurrentHp = points.MaxHp = hp;
            foreach (var type in more)
                go.AddComponent(type);
            go.SetActive(true);
            return points;
        }

        internal static GameObject Child(GameObject parent, string name, params System.Type[] components)
        {
            var go = new GameObject(name, components);
            // Parenting with worldPositionStays false puts the child at its parent's origin.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>
        /// A hit's filter names the sides it may damage, and it is for monsters unless another
        /// filter is given.
        /// </summary>
        private static DamageInfo Hit(float damage, Factions filter = Factions.Monster) =>
            new DamageInfo { damage = damage, targetFilter = filter };

        [Fact]
        public void A_monster_hit_for_more_than_its_hp_flashes_then_dies_once_with_a_splatter_and_Die()
        {
            Boot();
            var hp = Monster(new Vector2(-8, 5));
            var hitbox = hp.GetComponentInChildren<Hitbox>();
            var sprite = hp.GetComponentInChildren<SpriteRenderer>();
            var bar = Child(hp.gameObject, "HPBar").AddComponent<HPBar>();
            bar.HP = hp;
            var deaths = new List<Component>();
            hp.OnDeathEvent.AddListener(deaths.Add);

            Assert.True(hitbox.TakeDamage(Hit(30)));
            Assert.Equal(70, hp.CurrentHp);
            // A hit briefly tints the sprite away from pure red, and 15 steps later the red is
            // back.
            Assert.True(sprite.color.g > 0.5f);
            Engine.Run(15);
            Assert.Equal(Red, sprite.color);
            // The bar's height follows the 70 of 100 hp that are left.
            Assert.Equal(4.2f, bar.transform.localScale.y, 3);

            var lethal = new DamageInfo { damage = 100, targetFilter = Factions.Monster, instigator = sprite };
            Assert.True(hitbox.TakeDamage(lethal));
            // Once dead, the monster refuses further hits even when they are for every side.
            Assert.False(hitbox.TakeDamage(Hit(10, Factions.All)));
            // The death event fires once, carrying the lethal hit's instigator.
            Assert.Equal(new Component[] { sprite }, deaths);
            Assert.False(hp.enabled);
            Assert.Equal(new[] { "Die" }, hp.GetComponent<TreeEvents>().Sent);
            var splatter = Object.FindObjectsOfType<SpriteRenderer>().Single(s => s.name.StartsWith("Splatter"));
            Assert.Same(SpawnRoom.transform, splatter.transform.parent);
            // Both accepted hits played the monster hit sound.
            Assert.Equal(2, RuntimeManager.Played.Count(p => p == "event:/SFX/Hit/Monster/General"));
        }

        [Fact]
        public void Stun_damage_freezes_the_monster_for_half_a_second_and_a_stunned_death_destroys_it()
        {
            Boot();
            var hp = Monster(new Vector2(-8, 5));
            var (tree, mover, body) = hp.GetComponents<BehaviorTree, Mover, Rigidbody2D>();
            var anim = hp.GetComponentInChildren<Animator>();
            body.velocity = new Vector2(3, 0);

            // A stun freezes the monster by disabling its tree, Mover and animator, stopping its
            // body and tinting the sprite.
            hp.TakeDamage(new DamageInfo { damage = 1, damageType = DamageType.Stun, targetFilter = Factions.Monster });
            Assert.False(tree.enabled || mover.enabled || anim.enabled);
            Assert.Equal(Vector2.zero, body.velocity);
            Assert.Equal(0.76f, hp.GetComponentInChildren<SpriteRenderer>().color.g, 2);
            // Still frozen after 27 steps and free again after 33, which brackets the end of the
            // stun.
            Engine.Run(27);
            Assert.False(tree.enabled || mover.enabled || anim.enabled);
            Engine.Run(6);
            Assert.True(tree.enabled && mover.enabled && anim.enabled);

            hp.TakeDamage(new DamageInfo { damage = 1, damageType = DamageType.Stun, targetFilter = Factions.Monster });
            hp.ForceDie();
            Engine.Run(10);
            // A monster that dies while stunned is destroyed, and Unity's null check then sees the
            // destroyed object.
            Assert.True(hp == null);
            Assert.Contains("event:/SFX/Object/Sfx_object_impact_flesh_small_explosion", RuntimeManager.Played);
        }

        [Fact]
        public void Hits_for_another_side_or_on_a_god_like_monster_are_refused()
        {
            Boot();
            var hp = Monster(new Vector2(-8, 5));
            var damaged = 0;
            hp.OnDamageEvent.AddListener((d, c) => damaged++);

            // A hit whose filter does not include monsters is refused and leaves hp and the damage
            // event untouched.
            Assert.False(hp.TakeDamage(Hit(10, Factions.Player)));
            Assert.False(hp.TakeDamage(Hit(10, Factions.Player | Factions.Environment)));
            hp.isGodLike = true;
            // A god-like monster refuses hits even when they are for every side.
            Assert.False(hp.TakeDamage(Hit(10, Factions.All)));
            Assert.Equal(100, hp.CurrentHp);
            Assert.Equal(0, damaged);

            hp.isGodLike = false;
            Assert.True(hp.TakeDamage(Hit(10, Factions.Environment | Factions.Monster)));
            Assert.Equal(90, hp.CurrentHp);
        }

        [Fact]
        public void Wounds_change_damage_by_the_squared_attack_level_never_healing_and_NoDamage_survives_ForceDie()
        {
            Boot();
            var hp = Monster(new Vector2(-8, 5));
            hp.WoundFactor = 0.5f;
            hp.WoundType = WoundFlag.DamageReduction;
            hp.TakeDamage(new DamageInfo { damage = 10, AttackLevel = 4, targetFilter = Factions.Monster });
            // With these settings a 10-point hit removes 6, so the reduction is 4 points.
            Assert.Equal(94, hp.CurrentHp);
            hp.TakeDamage(new DamageInfo { damage = 2, AttackLevel = 4, targetFilter = Factions.Monster });
            // A 2-point hit is reduced to nothing rather than healing, so hp stays at 94.
            Assert.Equal(94, hp.CurrentHp);

            hp.WoundType = WoundFlag.DamageIncrease;
            hp.TakeDamage(new DamageInfo { damage = 10, AttackLevel = 4, targetFilter = Factions.Monster });
            // DamageIncrease adds the same 4 points: 10 becomes 14, so 94 becomes 80.
            Assert.Equal(80, hp.CurrentHp);

            hp.WoundType = WoundFlag.NoDamage;
            hp.ForceDie();
            // With NoDamage, ForceDie leaves hp and the component as they were.
            Assert.Equal(80, hp.CurrentHp);
            Assert.True(hp.enabled);
        }

        [Fact]
        public void The_training_dummy_heals_each_hit_back()
        {
            Boot();
            var dummy = Object.FindObjectOfType<ScareCrowActor>().GetComponent<HitPoints>();
            var hitbox = dummy.GetComponentInChildren<Hitbox>();
            var shown = new List<float>();
            dummy.OnDamageEvent.AddListener((d, c) => shown.Add(dummy.CurrentHp));

            Assert.True(hitbox.TakeDamage(Hit(42.5f)));
            Assert.True(hitbox.TakeDamage(Hit(120)));
            // The damage event sees full hp both times, so the dummy has already healed each hit
            // back by the time listeners run.
            Assert.Equal(new[] { 500f, 500f }, shown);
            Engine.Run(5);
            Assert.Equal(500, dummy.CurrentHp);
            Assert.True(dummy.enabled);
        }

        [Fact]
        public void A_bare_hitbox_pushes_its_body_and_heats_its_element_until_the_overheat_effect_unlocks_the_door()
        {
            Boot();
            var fire = ScriptableObject.CreateInstance<Tag>();
            var door = new GameObject("LockedDoor", typeof(Rigidbody2D), typeof(Animator));
            var body = door.GetComponent<Rigidbody2D>();
            body.mass = 2;
            var box = Child(door, "Hitbox", typeof(BoxCollider2D), typeof(Hitbox)).GetComponent<Hitbox>();
            // A hitbox with no HitPoints above it works on the body assigned here.
            box.rb = body;
            var element = Child(door, "Lock", typeof(Element)).GetComponent<Element>();
            element.tag = fire;
            element.OnMaxHeat = ScriptableObject.CreateInstance<GameplayEffect>();
            element.OnMaxHeat.Execution = typeof(UnlockDoor);
            var anim = door.GetComponent<Animator>();
            anim.SetBool("_isLocked", true);

            var hit = new DamageInfo { forceVector = new Vector2(4, 0), element = fire, ElementHeat = 60, targetFilter = Factions.Monster };
            Assert.True(box.TakeDamage(hit));
            // A push of (4, 0) on a body of mass 2 changes its velocity by (2, 0).
            Assert.Equal(new Vector2(2, 0), body.velocity);
            Assert.Equal(60, element.Heat);
            // 60 heat is not enough to overheat, so the door stays locked.
            Assert.True(anim.GetBool("_isLocked"));

            // A hit with no target filter is refused and adds no heat.
            Assert.False(box.TakeDamage(new DamageInfo { element = fire, ElementHeat = 60 }));
            Assert.Equal(60, element.Heat);
            Assert.True(box.TakeDamage(hit));
            // The second 60 brings the heat to 120, which reaches the maximum, so the overheat
            // effect clears _isLocked and sets _unlock.
            Assert.False(anim.GetBool("_isLocked"));
            Assert.True(anim.GetBool("_unlock"));
        }

        [Fact]
        public void Damage_lands_on_the_hitboxes_of_the_side_it_is_for_unless_they_ignore_it()
        {
            Boot();
            var monster = Monster(new Vector2(-8, 5)).GetComponentInChildren<Hitbox>();
            var player = new GameObject("PlayerHitbox", typeof(BoxCollider2D), typeof(Hitbox)).GetComponent<Hitbox>();
            player.isPlayerHitBox = true;
            var crate = new GameObject("Crate", typeof(BoxCollider2D), typeof(Hitbox)).GetComponent<Hitbox>();
            var playerBullet = Hit(1, Factions.Environment | Factions.Monster);
            var monsterBullet = Hit(1, Factions.Environment | Factions.Player);

            // A hitbox blocks a hit for its own side: monster hitboxes stop player bullets and the
            // player's hitbox stops monster bullets, but neither stops the other side's shots.
            Assert.True(playerBullet.BlocksBy(monster));
            Assert.False(monsterBullet.BlocksBy(monster));
            Assert.True(monsterBullet.BlocksBy(player));
            Assert.False(playerBullet.BlocksBy(player));
            // A hitbox that is neither the player's nor a monster's blocks bullets from both
            // sides, and a null hitbox blocks none.
            Assert.True(playerBullet.BlocksBy(crate) && monsterBullet.BlocksBy(crate));
            Assert.False(playerBullet.BlocksBy(null));

            // IgnorePlayerBullet lets player bullets pass the crate, while monster bullets are
            // still stopped by it.
            crate.IgnorePlayerBullet = true;
            Assert.False(playerBullet.BlocksBy(crate));
            Assert.True(monsterBullet.BlocksBy(crate));
        }
    }
}
