/*
 * Drives the player's launchers, bullets and gun through the test engine, then checks what gets
 * spawned, damaged, pooled, logged and played. Each test first calls Start, which boots a landed
 * player and finds the launcher under its gun. The Launcher helper hangs extra launchers under
 * that gun, sharing the same bullet kind. Shots are started as _Attack coroutines, and live
 * bullets are found by a scene-wide search, so every bullet still active from earlier shots in the
 * same test is counted.
 */
using System.Linq;
using FMODUnity;
using NEON.Framework;
using NEON.Framework.GamePlay;
using NEON.Game;
using NEON.Game.Launchers;
using NEON.Game.Managers;
using NEON.Game.PowerUps;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Jobs F1, F2 and F3: launchers, bullets and their hits, and the gun that fires them.
    /// </summary>
    public class WeaponTests : GameTest
    {
        /// <summary>
        /// FMOD event path of a gun shot, counted in the gun test to tell how many times the gun
        /// fired.
        /// </summary>
        private const string Shot = "event:/SFX/Attack/Sfx_attack_shoot";

        /// <summary>
        /// Despawn power-up that stores the bullet and position it was called with, so a test can
        /// check where and by what a bullet despawned.
        /// </summary>
        private class Splitter : BulletPowerUp, IDespawnPowerUp
        {
            public Component By;
            public Vector2 At;

            public bool BeforeDespawn(Component b, Vector2 pos, Vector2 vel)
            {
                (By, At) = (b, pos);
                return true;
            }
        }

        private PlayerActor player;
        private BulletLauncher playerLauncher;

        /// <summary>
        /// Each test calls this first, and the two fields stay null until it does.
        /// </summary>
        private void Start()
        {
            player = BootLanded();
            playerLauncher = player.Gun.GetComponentInChildren<BulletLauncher>();
        }

        /// <summary>
        /// Searches the whole scene, so bullets from every launcher and minion are included, not
        /// just the latest shot.
        /// </summary>
        private static Bullet[] Flying() => Object.FindObjectsOfType<Bullet>();

        /// <summary>
        /// A launcher of the player's bullets under the player's gun, ready once a frame has run.
        /// </summary>
        private T Launcher<T>(string name, Vector3 at) where T : BulletLauncher
        {
            // The parent is set first, with world position not kept, and the given point is then
            // applied in world space.
            var go = new GameObject(name);
            go.transform.SetParent(player.Gun.transform, false);
            go.transform.position = at;
            var launcher = go.AddComponent<T>();
            // Copies the bullet kind of the player's own launcher, so the new launcher draws the
            // same bullet.
            launcher.BulletID = playerLauncher.BulletID;
            launcher.PlayerBullet = true;
            return launcher;
        }

        [Fact]
        public void A_spread_launcher_fires_its_volley_with_the_owners_stats()
        {
            Start();
            var spread = Launcher<SpreadBulletLauncher>("Spread", new Vector3(0, 5, 0));
            spread.Damage = 4;
            spread.SeperateDegree = 10;
            Engine.Run(1);
            Global.PlayerState.attrs.Set("FinalBulletCount", 3);
            Global.PlayerState.attrs.Set("FinalBulletDamageMult", 7.2f);
            spread.UpdateAttr();
            spread.StartCoroutine(spread._Attack(Vector2.right));

            var bullets = Flying();
            Assert.Equal(3, bullets.Length);
            // Three bullets with a 10-degree separation around Vector2.right give -10, 0 and 10
            // degrees, rounded to absorb float error.
            Assert.Equal(new[] { -10f, 0f, 10f }, bullets.Select(b => Mathf.Round(Mathf.Atan2(b.Velocity.y, b.Velocity.x) * Mathf.Rad2Deg)).OrderBy(a => a));
            Assert.All(bullets, b =>
            {
                Assert.Equal(10, b.Velocity.magnitude, 3);
                Assert.Equal(20, b.damage);
                // Player bullets aim at environment and monsters only, and they name the player as
                // instigator.
                Assert.Equal(Factions.Environment | Factions.Monster, b.damageInfo.targetFilter);
                Assert.Same(player, b.damageInfo.instigator);
            });
        }

        [Fact]
        public void Charge_launchers_fire_by_the_charge_and_a_curve_sets_the_shot_count()
        {
            Start();
            var inner = Launcher<BulletLauncher>("Inner", new Vector3(0, 5, 0));
            var second = Launcher<BulletLauncher>("Second", new Vector3(0, 8, 0));
            var both = Launcher<ChargeDoubleBulletLauncher>("Double", Vector3.zero);
            both.Launcher = inner;
            both.SecondLauncher = second;
            var full = Launcher<ChargeBulletLauncher>("Full", Vector3.zero);
            full.Launcher = inner;
            Engine.Run(1);

            // At charge 0.5, only the double launcher fires, through its second launcher at y 8;
            // at 0.9, the full-charge launcher fires nothing.
            both.StartCoroutine(both._Attack(Vector2.right, 0.5f));
            full.StartCoroutine(full._Attack(Vector2.right, 0.9f));
            Assert.Equal(new[] { 8f }, Flying().Select(b => Mathf.Round(b.transform.position.y)));
            // At charge 1, each launcher fires through the inner launcher at y 5, and with the
            // earlier bullet at 8 still flying, this gives 5, 5, 8.
            both.StartCoroutine(both._Attack(Vector2.right, 1));
            full.StartCoroutine(full._Attack(Vector2.right, 1));
            Assert.Equal(new[] { 5f, 5f, 8f }, Flying().Select(b => Mathf.Round(b.transform.position.y)).OrderBy(y => y));

            // A controller only changes NumberOfShots after UpdateAttr runs again.
            var curve = ScriptableObject.CreateInstance<LauncherControllerCurve>();
            curve.Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(10, 21));
            inner.Controller = curve;
            inner.UpdateAttr();
            Assert.Equal(3, inner.NumberOfShots);
        }

        [Fact]
        public void A_random_launcher_lends_its_bullet_kinds_for_one_volley_and_a_torn_down_launcher_goes_later()
        {
            Start();
            var inner = Launcher<BulletLauncher>("Inner", new Vector3(0, 5, 0));
            var random = Launcher<RandomBulletLauncher>("Random", Vector3.zero);
            random.Launcher = inner;
            var fire = ScriptableObject.CreateInstance<Tag>();
            random.BulletIDs = new System.Collections.Generic.List<RandomBulletLauncher.BulletConfig>
            {
                new RandomBulletLauncher.BulletConfig { BulletID = inner.BulletID, BulletTag = fire },
            };
            Engine.Run(1);
            // The random launcher sets its chosen tag as the bullets' element for this volley
            // only, and clears the inner launcher's temporary factory afterwards.
            random.Attack(Vector2.right);
            Assert.Same(fire, Flying().Single().damageInfo.element);
            Assert.Null(inner.TemporalFactory);

            // After teardown, the launcher is detached at once but its object survives the first
            // 20 frames and is gone after 40, with the bullet lifespan of 0.5 set just before.
            inner.BulletLifeSpan = 0.5f;
            inner.DestroyLauncher();
            Assert.Null(inner.transform.parent);
            Engine.Run(20);
            Assert.True(inner);
            Engine.Run(20);
            Assert.False(inner);
        }

        [Fact]
        public void A_bullet_damages_the_first_hitbox_on_its_path_once_and_goes_back_to_its_pool()
        {
            Start();
            // Only the nearer monster at x 7 is hit: 100 - 25 = 75, while the one at x 9 keeps
            // 100.
            var near = DamageTests.Monster(new Vector2(7, 0.8f));
            var far = DamageTests.Monster(new Vector2(9, 0.8f));
            playerLauncher.Damage = 25;
            playerLauncher.StartCoroutine(playerLauncher._Attack(Vector2.right));
            var bullet = Flying().Single();
            var splitter = ScriptableObject.CreateInstance<Splitter>();
            bullet.DespawnPowerUp = splitter;
            // Waits until the bullet deactivates, then runs two more frames before checking the
            // pool, the sound and the impact particle.
            RunUntil(() => !bullet.gameObject.activeSelf);
            Engine.Run(2);

            Assert.Equal((75f, 100f), (near.CurrentHp, far.CurrentHp));
            Assert.InRange(bullet.damageInfo.damageOrigin.x, 5.5f, 6.5f);
            Assert.Same(bullet, splitter.By);
            Assert.InRange(splitter.At.x, 5.5f, 6.5f);
            // The despawned bullet returns to the pool stack chosen by its PoolIndex and leaves
            // the bullet manager's list.
            Assert.Contains(bullet.gameObject, Global.GetService<PoolsManager>().PoolData.Pools[bullet.PoolIndex].stack);
            Assert.DoesNotContain(bullet, Global.GetService<BulletManager>().All);
            Assert.Single(RuntimeManager.Played, "event:/SFX/Hit/Bullet/Impact");
            var impact = Global.GetService<ParticlePool>().transform.GetChild(0);
            Assert.Equal(6.5f, impact.position.x, 2);
        }

        [Fact]
        public void A_shot_in_the_back_takes_the_bonus_and_a_blocking_player_takes_nothing()
        {
            Start();
            // The first shot hits a monster facing the player for 10. After the monster turns
            // away, the second shot is doubled to 20, so 100 - 10 - 20 = 70.
            var monster = DamageTests.Monster(new Vector2(7, 0.8f), 100, typeof(MonsterActor));
            Global.PlayerState.attrs.Set("BackAttackDamageMult", 2);
            playerLauncher.Damage = 10;
            playerLauncher.StartCoroutine(playerLauncher._Attack(Vector2.right));
            Engine.Run(20);
            monster.GetComponent<MonsterActor>().isFacingRight = false;
            playerLauncher.StartCoroutine(playerLauncher._Attack(Vector2.right));
            Engine.Run(20);
            Assert.Equal(70, monster.CurrentHp);

            // A launcher not marked as the player's, 3 units to the player's right, fires left
            // into the player; while blocking, the player's hearts must not change.
            var enemy = new GameObject("Enemy").AddComponent<BulletLauncher>();
            enemy.transform.position = player.transform.position + new Vector3(3, 0.8f, 0);
            enemy.BulletID = playerLauncher.BulletID;
            enemy.Damage = 1;
            Engine.Run(1);
            var hearts = player.GetComponent<Hearts>();
            var before = hearts.ToString();
            player.isBlockingDamage = true;
            enemy.StartCoroutine(enemy._Attack(Vector2.left));
            Engine.Run(20);
            Assert.Equal(before, hearts.ToString());
            AssertLogged("PlayerBlock!!!");
        }

        [Fact]
        public void The_gun_fires_at_its_rate_while_held_and_minion_guns_follow_the_players_trigger()
        {
            Start();
            var gun = player.Gun;
            // Holding the trigger for 30 frames gives three shot sounds, and the 30 frames after
            // StopFire add none.
            gun.Fire();
            Assert.True(gun.MuzzleFlash.gameObject.activeSelf);
            Engine.Run(30);
            gun.StopFire();
            Engine.Run(30);
            Assert.Equal(3, RuntimeManager.Played.Count(p => p == Shot));

            var hub = Global.GetService<EventHub>();
            // The hub's aim and shoot events make each of the two following minions fire once to
            // the left, while the shot-sound count stays at 3.
            hub.OnPlayerAiming(Vector2.left);
            hub.OnPlayerShooting();
            hub.OnPlayerStopShooting();
            var minionBullets = Flying().Where(b => b.damageInfo.instigator is FollowingMinionActor).ToList();
            Assert.Equal(2, minionBullets.Count);
            Assert.All(minionBullets, b => Assert.True(b.Velocity.x < 0));
            Assert.Equal(3, RuntimeManager.Played.Count(p => p == Shot));

            // When the player faces left, the muzzle flash's start rotation flips to PI.
            player.isFacingRight = false;
            gun.Fire();
            Assert.Equal(Mathf.PI, gun.MuzzleFlash.GetComponent<ParticleSystem>().main.startRotation.constant);
        }

        [Fact]
        public void The_selected_bomb_cycles_through_the_bombs_and_stays_among_them()
        {
            Start();
            var gun = player.Gun;
            var (fire, ice) = (gun.BombTags[0], gun.BombTags[1]);
            // Selection wraps around: fire to ice, then back to fire.
            gun.SelectNextBombTag();
            Assert.Same(ice, gun.CurrentBomb);
            gun.SelectNextBombTag();
            Assert.Same(fire, gun.CurrentBomb);
            // The third call moves the selection back to ice, which is then removed, so the getter
            // falls back to fire, and to null once the list is empty.
            gun.SelectNextBombTag();
            gun.BombTags.Remove(ice);
            Assert.Same(fire, gun.GetSelectedBombTag());
            gun.BombTags.Clear();
            Assert.Null(gun.GetSelectedBombTag());
        }
    }
}
