/*
 * Tests of pickups on the floor, the power-ups they carry, and loot sources. Start boots without a
 * walker and caches the player and its NEONPlayerState in fields every test shares; Drop creates a
 * pickup in the spawn room and Touch waits until it can be taken before moving the player onto it.
 * The tests then check attributes before and after revoking, one-room boosts on room exit, the
 * mask and bomb changes, the special clip swap and firing, summons on hit, loot drops and chests,
 * the banner slot with a choose-one shop, and core refusal while holding.
 */
using System.Linq;
using NEON.Example;
using NEON.Framework;
using NEON.Game;
using NEON.Game.LootSystem;
using NEON.Game.PowerUps;
using NEON.UI;
using Rewired;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Jobs H1 to H6: pickups, power-ups and loot.
    /// </summary>
    public class PickupTests : GameTest
    {
        private PlayerActor player;
        private NEONPlayerState state;

        private void Start()
        {
            player = BootWithoutWalker();
            state = Global.GetPlayerState<NEONPlayerState>();
        }

        /// <summary>
        /// Passed as a setup callback to Scenes.Item; banner items are held after touching and
        /// applied on Interact, while the one-room boost without a banner applies at once.
        /// </summary>
        private static void Banner(PowerUp item) => item.showBanner = true;

        /// <summary>
        /// Pickup at (x, 0) in the spawn room, with no launch velocity.
        /// </summary>
        private Pickup Drop(PowerUp item, float x) =>
            Pickup.Create(new Vector3(x, 0, 0), item, Vector2.zero, SpawnRoom);

        /// <summary>
        /// The player steps onto the pickup once it can be taken.
        /// </summary>
        private void Touch(Pickup pickup)
        {
            // The 40 runs come before the move because a freshly dropped pickup cannot be taken
            // yet; the two runs after it let the touch register.
            Engine.Run(40);
            player.transform.position = pickup.transform.position;
            Engine.Run(2);
        }

        [Fact]
        public void A_pickup_bobs_its_item_and_is_taken_on_touch_once_it_can_be()
        {
            Start();
            var coin = Scenes.Item<CoinPowerUp>("Coin");
            var pickup = Drop(coin, 2);
            Assert.Single(pickup.GetComponentsInChildren<SpriteRenderer>());
            player.transform.position = pickup.transform.position;
            // Standing on the fresh pickup for 20 runs leaves it untaken, which shows the delay
            // before it can be picked up.
            Engine.Run(20);
            Assert.True(pickup);
            // The first child holds the picture; its local height changing between runs shows the
            // bob.
            var picture = pickup.transform.GetChild(0);
            var height = picture.localPosition.y;
            Engine.Run(10);
            Assert.NotEqual(height, picture.localPosition.y);

            Touch(pickup);
            Assert.False(pickup);
            Assert.Equal(1, Global.PlayerState.attrs.i("Coin"));
        }

        [Fact]
        public void A_stat_boost_raises_its_attributes_and_they_fall_back_when_it_is_dropped()
        {
            Start();
            var boost = Scenes.Item<StatBoost>("Damage Up", Banner);
            boost.values["FinalBulletDamageMult"] = 1;
            var pickup = Drop(boost, 1);
            Touch(pickup);
            // The banner boost leaves the player holding it with the attribute still 1; pressing
            // Interact applies it, raising FinalBulletDamageMult by the set value 1 to 2.
            Assert.Equal(ActorPosture.Holding, player.Posture);
            Assert.Equal(1, Global.PlayerState.attrs.i("FinalBulletDamageMult"));

            ReInput.PressAction("Interact");
            Engine.Run(1);
            Assert.Equal(2, Global.PlayerState.attrs.i("FinalBulletDamageMult"));
            Assert.Contains(boost, state.PowerUps);

            // Revoking brings the attribute back to 1 and removes the boost from the list, and
            // exactly one pickup in the scene holds the boost afterwards.
            state.RevokePowerUp(boost);
            Assert.Equal(1, Global.PlayerState.attrs.i("FinalBulletDamageMult"));
            Assert.DoesNotContain(boost, state.PowerUps);
            Assert.Single(Object.FindObjectsOfType<Pickup>(), p => p.powerUp == boost);
        }

        [Fact]
        public void A_one_room_boost_is_revoked_when_the_player_leaves_the_room()
        {
            Start();
            var boost = Scenes.Item<StatBoostOneRoom>("Fast Shots");
            boost.values["FinalBulletSpeedMult"] = 1;
            Touch(Drop(boost, 1));
            Assert.Equal(2, Global.PlayerState.attrs.i("FinalBulletSpeedMult"));
            // Raising the exit event directly, without moving the player, is enough to revoke a
            // one-room boost.
            Global.GetService<EventHub>().OnPlayerExitsRoom(player.CurrentRoom);
            Assert.Equal(1, Global.PlayerState.attrs.i("FinalBulletSpeedMult"));
            Assert.DoesNotContain(boost, state.PowerUps);
        }

        [Fact]
        public void A_one_room_boost_dropped_before_the_player_leaves_is_revoked_once()
        {
            Start();
            var boost = Scenes.Item<StatBoostOneRoom>("Fast Shots");
            boost.values["FinalBulletSpeedMult"] = 1;
            Touch(Drop(boost, 1));
            // Revoking first and then leaving must not lower the attribute twice: it stays at 1
            // rather than dropping to 0.
            state.RevokePowerUp(boost);
            Global.GetService<EventHub>().OnPlayerExitsRoom(player.CurrentRoom);
            Assert.Equal(1, Global.PlayerState.attrs.i("FinalBulletSpeedMult"));
        }

        [Fact]
        public void A_boost_changes_the_players_look_and_takes_its_bomb_away_in_bomb_mode()
        {
            Start();
            // The mask starts inactive so the test can see the boost switch it on and give it the
            // new look's first sprite.
            var mask = new GameObject("Mask", typeof(SpriteSetRenderer));
            mask.transform.SetParent(player.transform);
            mask.SetActive(false);
            player.MaskSpriteSet = mask.GetComponent<SpriteSetRenderer>();
            var look = ScriptableObject.CreateInstance<NEON.Game.ScriptableAssets.SpriteSet>();
            look.Sprites.Add(new Sprite());
            var boost = Scenes.Item<StatBoost>("Mask");
            boost.ChangeMaskGraphics = look;
            // With StatBoostIsBomb set, the pickup carries a TimingBomb child; taking it
            // deactivates the bomb, and 200 more runs log no bomb explosion at the pickup's x of
            // 1.
            state.StatBoostIsBomb = true;
            StatBoost.InvisibleBombID = Scenes.PoolId(Scenes.TimingBombNote);
            var pickup = Drop(boost, 1);
            var bomb = pickup.GetComponentInChildren<TimingBomb>();
            Touch(pickup);

            Assert.True(mask.activeSelf);
            Assert.Same(look.Sprites[0], mask.GetComponent<SpriteRenderer>().sprite);
            Assert.False(bomb.gameObject.activeSelf);
            Engine.Run(200);
            AssertNoExplosion();
        }

        private void AssertNoExplosion() =>
            Assert.DoesNotContain("Sfx_attack_bomb_explosion at (1.", Log.ToString());

        [Fact]
        public void A_special_clip_replaces_the_held_one_which_drops_as_a_pickup_and_fires_until_spent()
        {
            Start();
            // A clip prefab of two shots, whose launcher uses the gun's own bullet id.
            var clipPrefab = Engine.CreatePrefab("Clip", typeof(SpecialClip));
            clipPrefab.GetComponent<SpecialClip>().ClipSize = 2;
            var launcher = new GameObject("ClipLauncher").AddComponent<NEON.Game.Launchers.BulletLauncher>();
            launcher.transform.SetParent(clipPrefab.transform);
            launcher.BulletID = player.Gun.GetComponentInChildren<NEON.Game.Launchers.BulletLauncher>().BulletID;
            var first = Scenes.Item<SpecialClipPowerUp>("First");
            first.ClipPrefab = clipPrefab;
            var second = Scenes.Item<SpecialClipPowerUp>("Second");
            second.ClipPrefab = clipPrefab;

            first.PickItUp(Drop(first, 1), player);
            var firstClip = state.SpecialClip;
            Assert.Same(player.Gun.transform, firstClip.transform.parent);
            // Taking the second clip replaces the held one, and the first clip goes back to the
            // floor inside a pickup for the first power-up.
            second.PickItUp(Drop(second, 2), player);
            Assert.NotSame(firstClip, state.SpecialClip);
            var dropped = Object.FindObjectsOfType<Pickup>().Single(p => p.powerUp == first && p.GetComponentInChildren<SpecialClip>());
            Assert.Same(firstClip, dropped.GetComponentInChildren<SpecialClip>());

            var clip = state.SpecialClip;
            Engine.Run(2);
            // Firing for 40 runs spends the clip: two bullets of damage 1 from the player and two
            // shoot sounds, after which the clip is destroyed and the slot cleared.
            player.Gun.Fire();
            Engine.Run(40);
            player.Gun.StopFire();
            var shots = Object.FindObjectsOfType<Bullet>().Where(b => b.damage == 1).ToList();
            Assert.Equal(2, shots.Count);
            Assert.All(shots, b => Assert.Same(player, b.damageInfo.instigator));
            Assert.Equal(2, FMODUnity.RuntimeManager.Played.Count(p => p == "event:/SFX/Attack/Sfx_attack_shoot"));
            Assert.False(clip);
            Assert.Null(state.SpecialClip);
        }

        [Fact]
        public void A_summon_power_up_spawns_its_prefab_where_the_bullet_goes_only_when_the_roll_passes()
        {
            Start();
            var summon = ScriptableObject.CreateInstance<SummonDespawnPowerUp>();
            summon.m_Prefab = Engine.CreatePrefab("Summoned");
            var handler = new GameObject("OnHit").AddComponent<EventHandlerDespawnPowerUp>();
            handler.transform.position = new Vector3(2, 3, 0);
            handler.DespawnPowerUp = summon;

            // Luck 0 makes the roll fail, so nothing spawns; Luck 1 makes it pass, and the prefab
            // appears at the handler's position.
            summon.Luck = 0;
            handler.OnActivated();
            Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "Summoned(Clone)");
            summon.Luck = 1;
            handler.OnActivated();
            Assert.Equal(new Vector3(2, 3, 0), Object.FindObjectsOfType<Transform>().Single(t => t.name == "Summoned(Clone)").position);
        }

        [Fact]
        public void A_summon_power_up_taken_from_the_floor_spawns_its_prefab_where_a_core_bullet_hits()
        {
            Start();
            var summon = Scenes.Item<SummonDespawnPowerUp>("Summon");
            summon.m_Prefab = Engine.CreatePrefab("Summoned");
            Touch(Drop(summon, 1));
            var launcher = player.Gun.GetComponentInChildren<NEON.Game.Launchers.BulletLauncher>();
            // The launcher is flagged as the core gun before firing right at a monster placed at x
            // = 7 on the launcher's height; the summon is expected between x 5.5 and 6.5.
            launcher.IsCoreGun = true;
            DamageTests.Monster(new Vector2(7, launcher.transform.position.y));
            launcher.StartCoroutine(launcher._Attack(Vector2.right));
            Transform Summoned() => Object.FindObjectsOfType<Transform>().SingleOrDefault(t => t.name == "Summoned(Clone)");
            RunUntil(() => Summoned(), 60);
            Assert.InRange(Summoned().position.x, 5.5f, 6.5f);
        }

        [Fact]
        public void A_spawn_point_drops_its_loot_once_the_room_is_cleared_and_a_chest_gives_its_loot()
        {
            Start();
            var spawn = SpawnRoom;
            var go = new GameObject("LootPoint");
            // The node is built inactive and switched on only after its fields are set, so the
            // spawn sees Content and SpawnWhen when it activates.
            go.SetActive(false);
            go.transform.SetParent(spawn.transform);
            var point = go.AddComponent<PickupSpawn>();
            point.Content = Scenes.Item<KeyPowerUp>("Key");
            point.SpawnWhen = RoomActivationMethod.OnMonsterCleared;
            point.gameObject.SetActive(true);
            Engine.Run(5);
            Assert.DoesNotContain(Object.FindObjectsOfType<Pickup>(), p => p.name == "Key");

            // Clearing the room drops the key; the chest then gives one 5 Coins pickup and can no
            // longer be used.
            spawn.SlaughterMonsters();
            Engine.Run(5);
            Assert.Single(Object.FindObjectsOfType<Pickup>(), p => p.name == "Key");
            var chest = spawn.GetComponentInChildren<Chest>();
            chest.Interact(player);
            Engine.Run(1);
            Assert.False(chest.CanInteract());
            Assert.Single(Object.FindObjectsOfType<Pickup>(), p => p.name == "5 Coins");
        }

        [Fact]
        public void A_taken_banner_item_shows_in_its_slot_and_a_choose_one_shop_removes_the_others()
        {
            Start();
            var manage = Object.FindObjectOfType<PickupManage>();
            var pink = Scenes.Item<StatBoost>("Pink Thing", Banner);
            pink.BackGroundPrefab = PowerUpBackGroundPrefab.Pink;
            var other = Drop(Scenes.Item<StatBoost>("Other", Banner), 5);
            var chosen = Drop(pink, 1);
            var shop = new GameObject("Shop").AddComponent<EventHandlerRemovePowerup>();
            shop.transform.SetParent(SpawnRoom.transform);
            // The shop handler listens for item pickups; taking the pink item removes the other
            // banner pickup and leaves the chosen one in place.
            Global.GetService<EventHub>().OnItemPickedUp += shop.OnActivated;

            Touch(chosen);
            // The test expects the item with the pink background in slot index 3 of the manager's
            // list.
            Assert.Equal("Pink Thing", manage.PickedUpItems[3].Name.text);
            Assert.False(other);
            Assert.True(chosen);
        }

        [Fact]
        public void A_banner_core_is_refused_while_the_player_holds_something_and_the_held_core_stays()
        {
            Start();
            var held = Scenes.Item<GunCorePowerUp>("Held Core", Banner);
            // The old core is added directly, then a banner boost is touched so the player is
            // holding; interacting with a new banner core in that posture leaves the old core in
            // place and the new pickup on the floor.
            state.AddPowerUp(held);
            Touch(Drop(Scenes.Item<StatBoost>("In Hand", Banner), 1));
            Assert.Equal(ActorPosture.Holding, player.Posture);

            var core = Drop(Scenes.Item<GunCorePowerUp>("New Core", Banner), 4);
            core.Interact(player);
            Assert.Same(held, state.GunCore);
            Assert.True(core);
        }
    }
}
