using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Behaviors;
using NEON.Framework;
using NEON.Framework.GamePlay;
using NEON.Game;
using NEON.Game.Beams;
using NEON.Game.Elements;
using NEON.Game.GameModes;
using NEON.Game.Launchers;
using NEON.Game.LootSystem;
using NEON.Game.Managers;
using NEON.Game.PowerUps;
using NEON.Game.ScriptableAssets;
using NEON.GDC;
using NEON.UI;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Level = NEON.Game.Level.Level;

namespace NEON.Example
{
    /// <summary>
    /// The game's scenes, built in code from its own components as a level designer places them.
    /// </summary>
    public static class Scenes
    {
        public const string BattleScene = "Battle";

        public static void Register()
        {
            // Rewired's setup: the menu actions are in the "Menu" maps, the gameplay ones in the
            // "Default" maps, which InputManager switches between.
            foreach (var action in new[] { "Back", "Confirm", "HorizontalNav", "VerticalNav" })
                ReInput.ActionCategories[action] = "Menu";
            foreach (var action in new[] { "Shoot", "Interact", "Bomb", "SwitchItem", "Cheat", "Cheat2" })
                ReInput.ActionCategories[action] = "Default";
            SceneManager.AddScene("Global", BuildGlobal);
            SceneManager.AddScene("BootBattle", () => new GameObject("BootLoader", typeof(BootLoader)));
            SceneManager.AddScene(BattleScene, BuildBattle);
            SceneManager.AddScene("Test_ChinaJoy", BuildLevel);
            SceneManager.AddScene("Test_PAN", BuildLevel);
            SceneManager.AddScene("DemoMode", () =>
            {
                new GameObject("DemoMainScreenMode", typeof(DemoMainScreenMode));
                var demo = new GameObject("DemoHUD").AddComponent<DemoHUD>();
                demo.SeedInput = Child<TMP_InputField>(demo, "Seed");
            });
            SceneManager.AddScene("ThanksPlaying", () => new GameObject("SingleScreenMode", typeof(SingleScreenMode)));
        }

        /// <summary>
        /// Global with its game-mode table, variables, data assets and its services as children.
        /// </summary>
        private static void BuildGlobal()
        {
            var global = new GameObject("Global").AddComponent<Global>();
            global.GameModes = new List<GameModeScenes>
            {
                Mode<BootLoader>("BootBattle"),
                Mode<BattleMode>(BattleScene),
                Mode<DemoMainScreenMode>("DemoMode"),
                Mode<SingleScreenMode>("ThanksPlaying"),
            };
            global.GlobalVars = ScriptableObject.CreateInstance<GlobalVar>();
            global.GlobalVars.values["DoorTransition"] = 1;
            global.DataAssets["PoolConfig"] = Pools();
            AddDamageAssets(global);
            AddWeaponAssets(global);
            AddLootAssets(global);
            var keys = ScriptableObject.CreateInstance<KeyNameGraphics>();
            keys.keyboardKeys[KeyCode.E] = Sprite("KeyE");
            global.DataAssets["KeyName"] = keys;

            Child<GameState>(global, "GameState");
            Child<NEONPlayerState>(global, "PlayerState");
            Child<EventHub>(global, "EventHub");
            Child<PoolsManager>(global, "PoolsManager");
            Child<InputManager>(global, "InputManager");
            Child<ScreenFader>(global, "ScreenFader");
            Child<PlayerInputManager>(global, "PlayerInputManager");

            var console = Child<InGameConsole>(global, "InGameConsole");
            Child<CanvasGroup>(console, "Canvas");
            console.Input = Child<TMP_InputField>(console, "Input");
            console.output = Child<TMP_Text>(console, "Output");
        }

        /// <summary>
        /// Health and damage: the splatters dying monsters leave and the hit flash (ColorChanger).
        /// </summary>
        private static void AddDamageAssets(Global global)
        {
            var splatters = ScriptableObject.CreateInstance<PrefabList>();
            splatters.values = new[] { Engine.CreatePrefab("Splatter", typeof(SpriteRenderer)) };
            global.DataAssets["Splatters"] = splatters;

            var colors = Child<ColorChanger>(global, "ColorChanger");
            colors.OnHitCGradient.SetKeys(new[] { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) },
                new[] { new GradientAlphaKey(0.8f, 0), new GradientAlphaKey(0, 1) });
            colors.OnHitDuration = 0.2f;
        }

        /// <summary>
        /// Weapons: the element table, the impact effect (particle 0), a beam's fading (particle
        /// 1) and the default impact row for surfaces of any material.
        /// </summary>
        private static void AddWeaponAssets(Global global)
        {
            global.DataAssets["ElementEffects"] = ScriptableObject.CreateInstance<ElementTable>();
            var particles = Child<ParticlePool>(global, "ParticlePool");
            foreach (var effect in new[] { "Impact", "BeamFade" })
            {
                var prefab = Engine.CreatePrefab(effect, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
                var main = prefab.main;
                main.duration = 0.3f;
                particles.Effects.Add(new ParticlePool.Variants { Prefabs = { prefab } });
            }
            var materials = Child<MaterialEffectsManager>(global, "MaterialEffectsManager");
            materials.PhysMatEffects.Add(new PhysMatEffect { Effects = new List<int> { 0 }, soundFX = "event:/SFX/Hit/Bullet/Impact" });
        }

        /// <summary>
        /// Loot: the pickups' bobbing, and the loot manager with a chest that gives 5 coins (a body
        /// to stand on the floor, and a wider trigger that lets the player reach it).
        /// </summary>
        private static void AddLootAssets(Global global)
        {
            var materials = ScriptableObject.CreateInstance<MaterialList>();
            materials.PickupMovement = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.2f), new Keyframe(1, 0))
            {
                postWrapMode = WrapMode.Loop,
            };
            global.DataAssets["MaterialList"] = materials;

            var chest = Engine.CreatePrefab("Chest", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), typeof(Chest));
            chest.GetComponent<Rigidbody2D>().freezeRotation = true;
            chest.GetComponent<BoxCollider2D>().offset = new Vector2(0, 0.5f);
            var reach = chest.AddComponent<BoxCollider2D>();
            reach.isTrigger = true;
            reach.size = new Vector2(2.5f, 1.5f);
            reach.offset = new Vector2(0, 0.75f);
            var loot = Child<LootManager>(global, "LootManager");
            loot.Specs.ChestPrefabs[ChestTypes.Normal] = chest;
            loot.Specs.ChestLoot = List(Item<CoinPowerUp>("5 Coins", p => p.Amount = 5));
        }

        public static T Item<T>(string name, System.Action<T> setup = null) where T : PowerUp
        {
            var item = ScriptableObject.CreateInstance<T>();
            item.Name = name;
            item.UseNew = true;
            setup?.Invoke(item);
            return item;
        }

        private static PowerUpList List(params Loot[] items)
        {
            var list = ScriptableObject.CreateInstance<PowerUpList>();
            list.PowerUps.AddRange(items);
            return list;
        }

        /// <summary>
        /// A pickup lying at the given place in the room, made ready as the editor does.
        /// </summary>
        private static void Lay(RoomMB room, PowerUp item, Vector3 at)
        {
            var pickup = Child<Pickup>(room, item.Name);
            pickup.gameObject.AddComponent<BoxCollider2D>();
            pickup.gameObject.AddComponent<Rigidbody2D>();
            pickup.transform.localPosition = at;
            pickup.powerUp = item;
            pickup.SetupPowerUp();
        }

        /// <summary>
        /// Pool 0: a timed spark. Pool 1: a particle effect that returns itself when it stops.
        /// Then the timing bomb and the bullet; where the game keeps them, a monster's explosion
        /// (pool 21, the puff) and the trail a dashing monster leaves (pool 23).
        /// </summary>
        private static PoolConfig Pools()
        {
            var spark = Engine.CreatePrefab("Spark", typeof(PooledTimed));
            spark.GetComponent<PooledTimed>().LifeSpan = 0.5f;
            var puff = Engine.CreatePrefab("Puff", typeof(ParticleSystem), typeof(Poolable));
            var main = puff.GetComponent<ParticleSystem>().main;
            main.loop = false;
            main.stopAction = ParticleSystemStopAction.Callback;

            var config = ScriptableObject.CreateInstance<PoolConfig>();
            config.Pools.Add(new PoolConfigEntry { InitialCount = 2, note = "spark", prefab = spark });
            config.Pools.Add(new PoolConfigEntry { InitialCount = 2, note = "puff", prefab = puff });
            config.Pools.Add(TimingBombPool());
            var bullet = Engine.CreatePrefab("Bullet", typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(Bullet));
            bullet.GetComponent<Rigidbody2D>().gravityScale = 0;
            config.Pools.Add(new PoolConfigEntry { InitialCount = 8, note = BulletNote, prefab = bullet });
            while (config.Pools.Count < 21)
                config.Pools.Add(new PoolConfigEntry { note = "unused" });
            config.Pools.Add(new PoolConfigEntry { InitialCount = 2, note = "explosion", prefab = puff });
            config.Pools.Add(new PoolConfigEntry { note = "unused" });
            var trail = Engine.CreatePrefab("DashTrail", typeof(FollowTransform), typeof(Poolable));
            config.Pools.Add(new PoolConfigEntry { InitialCount = 1, note = "dash trail", prefab = trail });
            return config;
        }

        public const string BulletNote = "bullet";

        public static int PoolId(string note) =>
            Global.GetDataAsset<PoolConfig>("PoolConfig").Pools.FindIndex(p => p.note == note);

        public const string TimingBombNote = "timing bomb";

        /// <summary>
        /// A timing bomb that explodes 3 s after it is spawned, in the puff of pool 1.
        /// </summary>
        private static PoolConfigEntry TimingBombPool()
        {
            var bomb = Engine.CreatePrefab("TimingBomb", typeof(SpriteRenderer), typeof(TimingBomb)).GetComponent<TimingBomb>();
            bomb.LifeSpan = 3;
            bomb.ExplosionEffect = 1;
            return new PoolConfigEntry { InitialCount = 1, note = TimingBombNote, prefab = bomb.gameObject };
        }

        /// <summary>
        /// The battle mode with the player, the main camera, the map and the banner of picked-up items.
        /// </summary>
        private static void BuildBattle()
        {
            var mode = new GameObject("BattleMode").AddComponent<BattleMode>();
            mode.Player = Player();
            var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            camera.GetComponent<Camera>().orthographic = true;
            PlayerHealth(mode.Player, camera);
            Hud(mode);
            var banner = new GameObject("PickupManage").AddComponent<PickupManage>();
            banner.PickedUpItems = new PickedUpItem[6];
            for (var i = 0; i < 6; i++)
            {
                banner.PickedUpItems[i] = Child<PickedUpItem>(banner, $"Banner{i}");
                banner.PickedUpItems[i].Name = Child<TMP_Text>(banner.PickedUpItems[i], "ItemName");
            }
            new GameObject("MinionsManager", typeof(MinionsManager));
            Minions(mode);
        }

        /// <summary>
        /// The HUD on its canvas: coin and key counters, the hearts row, the boss bar and card, the
        /// bomb selector and indicator, the interaction prompt, the death screen with the god
        /// dialogue bubble, and the maps.
        /// </summary>
        private static void Hud(BattleMode mode)
        {
            var canvas = new GameObject("HUD", typeof(Canvas), typeof(GetUICamForCanvas)).GetComponent<Canvas>();
            Child<TMP_Text>(Child<CoinCounter>(canvas, "CoinCounter"), "Coins");
            var keys = Child<PlayerStateValueSyncer>(canvas, "KeyCounter");
            keys.Value = "Key";
            keys.txt = Child<TMP_Text>(keys, "Keys");
            var hearts = Child<HeartsDisplay>(canvas, "Hearts");
            (hearts.FullHeart, hearts.HalfHeart, hearts.EmptyHeart, hearts.FullShield, hearts.HalfShield) =
                (Sprite("FullHeart"), Sprite("HalfHeart"), Sprite("EmptyHeart"), Sprite("FullShield"), Sprite("HalfShield"));
            for (var i = 0; i < 6; i++)
                Child<Image>(hearts, $"Slot{i}");

            var bossBar = Child<BossHP>(canvas, "BossBar");
            bossBar.HpBar = Child<Image>(bossBar, "Fill");
            bossBar.HpHeader = Child<Image>(bossBar, "Marker");
            var card = Child<BossShow>(canvas, "BossCard");
            (card.Title, card.Desc, card.bossShowSprite) = (Child<TMP_Text>(card, "BossName"), Child<TMP_Text>(card, "BossText"), Child<Image>(card, "BossPicture"));

            var bombs = Child<BombSelector>(canvas, "BombSelector");
            (bombs.Fire, bombs.Ice, bombs.Thunder, bombs.Alcohol, bombs.Default) = (Child<Animator>(bombs, "Fire"),
                Child<Animator>(bombs, "Ice"), Child<Animator>(bombs, "Thunder"), Child<Animator>(bombs, "Alcohol"), Child<Animator>(bombs, "Default"));
            (bombs.showSound, bombs.selectSound) = ("event:/UI/Bomb/Show", "event:/UI/Bomb/Select");
            var indicator = Child<HudBombIndicator>(canvas, "BombIndicator");
            indicator.Tags = mode.Player.Gun.BombTags.ToArray();
            indicator.Indicators = System.Array.ConvertAll(indicator.Tags, tag =>
            {
                var mark = Child<TMP_Text>(indicator, tag.name);
                mark.text = $"{tag.name} selected";
                mark.gameObject.SetActive(false);
                return mark.gameObject;
            });

            var prompt = new GameObject("InteractionPrompt", typeof(RectTransform)).AddComponent<InteractionPrompt>();
            prompt.transform.SetParent(canvas.transform, false);
            prompt.Button = Child<Image>(prompt, "Button");
            prompt.ButtonLocalizer = prompt.Button.gameObject.AddComponent<I2.Loc.Localize>();
            prompt.itemDesc = Child<TMP_Text>(prompt, "Prompt");
            prompt.itemDesc.gameObject.AddComponent<PulsingUIElement>().colorGrad.SetKeys(
                new[] { new GradientColorKey(Color.white, 0), new GradientColorKey(new Color(1, 1, 0), 1) },
                new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
            var marker = new GameObject("PlayerMarker", typeof(RectTransform)).AddComponent<UIFollowDebug>();
            marker.transform.SetParent(canvas.transform, false);
            marker.following = mode.Player.transform;
            marker.fm = FollowModes.ViewportPoint;
            var flash = Child<ImageFader>(canvas, "StartFlash");
            flash.ToBlack = false;

            var hud = Child<BattleModeHud>(canvas, "BattleModeHud");
            hud.canvas = canvas;
            hud.DeathScreen = Child<TMP_Text>(canvas, "DeathScreen").gameObject;
            hud.DeathScreen.GetComponent<TMP_Text>().text = "You died. Press any button.";
            hud.DeathScreen.SetActive(false);
            var bubble = Engine.CreatePrefab("Dialogue", typeof(RectTransform), typeof(InteractionDialogue)).GetComponent<InteractionDialogue>();
            bubble.Button = Child<Image>(bubble, "Button").gameObject;
            bubble.itemDesc = Child<TMP_Text>(bubble, "Speech");
            hud.DialoguePrefab = bubble.gameObject;

            Maps(canvas);
        }

        /// <summary>
        /// The minimap and the full map (kept closed until a portal opens it), each with a tile per
        /// room.
        /// </summary>
        private static void Maps(Canvas canvas)
        {
            var manager = new GameObject("MapManager").AddComponent<MapManager>();
            var tile = MapTile();
            manager.MiniMap = Child<MiniMapView>(canvas, "MiniMap");
            Child<Image>(manager.MiniMap, "Content");
            (manager.MiniMap.MiniNormalRoomPrefab, manager.MiniMap.MiniLinkRoomPrefab, manager.MiniMap.MiniBossRoomPrefab,
                manager.MiniMap.MiniSecretRoomPrefab) = (tile, tile, tile, tile);
            manager.FullMap = Child<FullMapView>(canvas, "FullMap");
            Child<Image>(manager.FullMap, "Content");
            (manager.FullMap.NormalRoomPrefab, manager.FullMap.LinkRoomPrefab, manager.FullMap.BossRoomPrefab,
                manager.FullMap.SecretRoomPrefab) = (tile, tile, tile, tile);
            manager.FullMap.gameObject.SetActive(false);
        }

        /// <summary>
        /// A room tile: a background per exploration state, a connector on each side and a row of
        /// icons.
        /// </summary>
        private static MapRoom MapTile()
        {
            var tile = Engine.CreatePrefab("RoomTile", typeof(Image), typeof(MapRoom)).GetComponent<MapRoom>();
            foreach (RoomExplorationState state in System.Enum.GetValues(typeof(RoomExplorationState)))
                tile.BGs[state] = Child<Image>(tile, state.ToString()).gameObject;
            foreach (var side in new[] { Vector2Int.right, Vector2Int.left, Vector2Int.up, Vector2Int.down })
                tile.Connectors[side] = Child<Image>(tile, $"Connector{side}");
            Child<GridLayoutGroup>(tile, "Icons");
            return tile;
        }

        private static Sprite Sprite(string name) => new Sprite { name = name };

        /// <summary>
        /// A portal with its mana core between the player's spawn point and the spring, a second one
        /// at the linker room's right end, and a god in the linker room who speaks to the player
        /// coming near.
        /// </summary>
        private static void PortalAndGod(RoomMB spawn, RoomMB linker)
        {
            foreach (var (room, at) in new[] { (spawn, new Vector3(5, 1, 0)), (linker, new Vector3(8, 1, 0)) })
            {
                var portal = new GameObject("Portal", typeof(BoxCollider2D), typeof(Animator));
                portal.transform.SetParent(room.transform, false);
                portal.transform.localPosition = at;
                portal.GetComponent<BoxCollider2D>().isTrigger = true;
                var core = portal.AddComponent<Portal>();
                core.CoreMana = Child<SpriteRenderer>(portal.transform, "CoreMana").gameObject;
                core.ManaCoreSprite = Sprite("ManaCore");
            }

            var god = new GameObject("God", typeof(CircleCollider2D));
            god.transform.SetParent(linker.transform, false);
            god.transform.localPosition = new Vector3(-7, 1, 0);
            var range = god.GetComponent<CircleCollider2D>();
            range.isTrigger = true;
            range.radius = 3;
            god.AddComponent<GodActor>().Speech = "The way on is through the door.";
        }

        /// <summary>
        /// The player's Hearts with a hitbox, and the main camera's shake on hits.
        /// </summary>
        private static void PlayerHealth(PlayerActor player, GameObject camera)
        {
            camera.AddComponent<CameraShake>();
            AddHitbox(player.gameObject, new Vector2(0.8f, 1.6f), new Vector2(0, 0.8f));
            player.gameObject.AddComponent<Hearts>();
        }

        /// <summary>
        /// A trigger on layer 4 below the owner, which its Killable wires as its hitbox.
        /// </summary>
        private static void AddHitbox(GameObject owner, Vector2 size, Vector2 offset)
        {
            var box = Child<BoxCollider2D>(owner.transform, "Hitbox");
            box.gameObject.layer = 4;
            box.isTrigger = true;
            box.size = size;
            box.offset = offset;
        }

        /// <summary>
        /// The player: a dynamic body with a capsule from its feet up, on the "Player" layer, a Mover
        /// that brings it to rest after a knock-back, the circle its orbital minions fly on, and a
        /// gun with a bullet launcher, a muzzle flash, a beam launcher and two bombs.
        /// </summary>
        private static PlayerActor Player()
        {
            var go = new GameObject("Player", typeof(Rigidbody2D), typeof(CapsuleCollider2D), typeof(Mover),
                typeof(OrbitalMinionManager));
            go.layer = LayerMask.NameToLayer("Player");
            var body = go.GetComponent<CapsuleCollider2D>();
            body.size = new Vector2(0.8f, 1.6f);
            body.offset = new Vector2(0, 0.8f);
            var rb = go.GetComponent<Rigidbody2D>();
            rb.freezeRotation = true;
            go.GetComponent<Mover>().MoveAcc = 0.5f;
            var orbit = go.GetComponent<OrbitalMinionManager>();
            orbit.Radius = 2;
            orbit.IntervalDistance = 0.5f;
            var player = go.AddComponent<PlayerActor>();
            player.rb = rb;
            player.shape = body;
            var gun = Child<Gun>(go.transform, "Gun");
            var launcher = Weapon(gun, new Vector3(0.5f, 0.8f, 0));
            launcher.Damage = 25;
            launcher.ShootingSound = "event:/SFX/Attack/Sfx_attack_shoot";
            var flash = Child<MuzzleFlash>(gun, "MuzzleFlash");
            var particles = flash.gameObject.AddComponent<ParticleSystem>().main;
            particles.duration = 0.1f;
            particles.stopAction = ParticleSystemStopAction.Disable;
            flash.gameObject.SetActive(false);
            gun.MuzzleFlash = flash;
            BeamWeapon(gun);
            foreach (var bomb in new[] { "FireBomb", "IceBomb" })
            {
                var tag = ScriptableObject.CreateInstance<Tag>();
                tag.name = bomb;
                gun.BombTags.Add(tag);
            }
            return player;
        }

        /// <summary>
        /// The gun's second weapon: a beam launcher whose continuous beam grows while the trigger
        /// is held, stops at the first hitbox or wall, hurts what it touches every frame and shrinks
        /// away when the trigger is let go. The beam prefab is kept inactive, as the launcher
        /// aims a beam before it shows.
        /// </summary>
        private static void BeamWeapon(Gun gun)
        {
            var prefab = Engine.CreatePrefab("Beam", typeof(LineRenderer), typeof(Beam));
            var beam = prefab.GetComponent<Beam>();
            beam.FiringParticle = Child<ParticleSystem>(beam, "Firing");
            beam.hitParticle = Child<ParticleSystem>(beam, "Hit");
            beam.hitParticleSpec = new[] { new HitParticleSize { scale = 1, Particle = beam.hitParticle } };
            beam.TextureSpecs = new[] { new BeamTextureSpec { PixelHeight = 8 } };
            beam.HitLayer = LayerMask.GetMask("Water", "Ground");
            beam.DisappearFX = 1;
            prefab.SetActive(false);

            var launcher = Child<BeamLauncher>(gun, "BeamLauncher");
            launcher.transform.localPosition = new Vector3(0.5f, 0.8f, 0);
            launcher.prefab = prefab;
            launcher.BeamModes = BeamModes.ContinuousMode;
            launcher.BeamRange = 10;
            launcher.BeamSpeed = 30;
            launcher.Damage = 0.5f;
            launcher.PlayerBullet = true;
        }

        /// <summary>
        /// The gun's firepoint at the given place and a bullet launcher on it that fires the pooled
        /// bullets of the player's side.
        /// </summary>
        private static BulletLauncher Weapon(Gun gun, Vector3 firepoint)
        {
            var launcher = Child<BulletLauncher>(gun, "Launcher");
            launcher.transform.localPosition = firepoint;
            gun.FirepointBone = launcher.transform;
            launcher.BulletID = PoolId(BulletNote);
            launcher.BulletSpeed = 20;
            launcher.PlayerBullet = true;
            return launcher;
        }

        /// <summary>
        /// Two following and three spinning orbital minions; the following ones carry minion guns
        /// that fire with the player. They start following once the player is placed, as the
        /// BeginFollow task of a minion's tree makes them.
        /// </summary>
        private static void Minions(BattleMode mode)
        {
            var followers = new List<FollowingMinionActor>();
            var orbitals = new List<OrbitalMinionActor>();
            for (var i = 1; i <= 3; i++)
            {
                if (i < 3)
                {
                    var follower = new GameObject($"FollowingMinion{i}").AddComponent<FollowingMinionActor>();
                    var gun = Child<MinionGun>(follower, "MinionGun");
                    gun.StaticRPM = 120;
                    Weapon(gun, Vector3.zero).Damage = 5;
                    followers.Add(follower);
                }
                orbitals.Add(new GameObject($"OrbitalMinion{i}", typeof(Rotator)).AddComponent<OrbitalMinionActor>());
            }

            mode.OnGameModeLoadingFinished.AddListener(() =>
            {
                foreach (var minion in followers)
                {
                    mode.Player.AddMinion(minion);
                    minion.SetFollow(true);
                }

                foreach (var minion in orbitals)
                    minion.SetFollow(true);
            });
        }

        /// <summary>
        /// A level of three rooms: the spawn room, a linker room to its right (with a floor, a
        /// damage boost by its door, a nest and a portal) and a secret room below it. Only the spawn room is active at
        /// the start.
        /// </summary>
        private static void BuildLevel()
        {
            var level = new GameObject("Level", typeof(Level));
            var spawn = Room(level, "SpawnRoom", RoomTypes.Normal1x1, new Vector2Int(0, 0), true);
            var linker = Room(level, "LinkerRoom", RoomTypes.Linker, new Vector2Int(1, 0), false);
            var secret = Room(level, "SecretRoom", RoomTypes.Secret, new Vector2Int(0, -1), false);
            Child<PlayerSpawnPoint>(spawn, "PlayerSpawnPoint").transform.localPosition = new Vector3(3, 1, 0);
            SpawnRoomBodies(spawn);
            SpawnRoomDamage(spawn);
            SpawnRoomPlacement(spawn);
            Solid(linker, "Floor", new Vector3(0, -0.5f, 0), new Vector2(26, 1));
            Nest(linker);
            Lay(linker, Item<StatBoost>("Damage Up", p =>
            {
                p.showBanner = true;
                p.values["FinalBulletDamageMult"] = 1;
                p.Music = "event:/Music/Boost";
            }), new Vector3(-10.5f, 0.5f, 0));
            Connect(spawn, new Vector2Int(1, 0), linker, new Vector2Int(-1, 0));
            Connect(spawn, new Vector2Int(0, -1), secret, new Vector2Int(0, 1));
            PortalAndGod(spawn, linker);
        }

        /// <summary>
        /// The spawn room's placed content: a second monster from a MonsterConfig node over the
        /// spikes and a third, a walker, in front of the player, for the player to shoot, a bat
        /// flying about above them, a coin and a heart on the floor by the left wall, a spawn point that
        /// drops a chest when the room is cleared, a crate or a barrel picked by a RandomPrefab, the next-level door that appears
        /// when the room is cleared, and a RoomEvents relay that lights a lamp (an animator
        /// parameter) when it is and switches the monster nodes off, so that they spawn no more
        /// monsters when the player comes back to the room.
        /// </summary>
        private static void SpawnRoomPlacement(RoomMB room)
        {
            var node = Child<MonsterConfig>(room, "MonsterNode");
            node.transform.localPosition = new Vector3(-6, 6, 0);
            node.m_Prefab = MonsterPrefab("Monster");
            var target = Child<MonsterConfig>(room, "TargetNode");
            target.transform.localPosition = new Vector3(9, 4, 0);
            target.m_Prefab = MonsterPrefab("Walker");
            Walks(target.m_Prefab.GetComponent<BehaviorTree>());
            Flyer(room);
            Torch(room);

            Lay(room, Item<CoinPowerUp>("Coin"), new Vector3(-11, 0.5f, 0));
            Lay(room, Item<HeartPowerUp>("Heart"), new Vector3(-10, 0.5f, 0));
            var chest = Child<PickupSpawn>(room, "ChestSpawn");
            chest.transform.localPosition = new Vector3(-8, 1, 0);
            chest.Content = ScriptableObject.CreateInstance<ChestLoot>();
            chest.SpawnWhen = RoomActivationMethod.OnMonsterCleared;
            chest.RandomSpawnForce = false;
            chest.SpawnForce = new Vector2(0, 200);

            var random = Child<RandomPrefab>(room, "CrateOrBarrel");
            random.transform.localPosition = new Vector3(-9, 0, 0);
            random.prefabs = new[] { Engine.CreatePrefab("Crate"), Engine.CreatePrefab("Barrel") };

            var exit = Child<BoxCollider2D>(room, "NextLevelDoor");
            exit.gameObject.layer = LayerMask.NameToLayer("Interactable");
            exit.transform.localPosition = new Vector3(3, 0, 0);
            exit.isTrigger = true;
            exit.size = new Vector2(1, 2);
            exit.offset = new Vector2(0, 1);
            var door = exit.gameObject.AddComponent<NextLevelDoor>();
            door.SceneName = "Test_PAN";
            door.SpawnWhen = RoomActivationMethod.OnMonsterCleared;
            door.interactionPrompt = "Next level";
            door.addPlayerstateValues["Coin"] = 10;

            var relay = Child<RoomEvents>(room, "ClearedRelay");
            relay.RoomCleared = true;
            var lamp = Child<EventHandlerSetAnimationParameter>(room, "Lamp");
            lamp.Animator = lamp.gameObject.AddComponent<Animator>();
            lamp.ParameterName = "_on";
            lamp.ValueMin = lamp.ValueMax = 1;
            relay.OnRoomCleared.AddListener(lamp.OnActivated);
            relay.OnRoomCleared.AddListener(() =>
                System.Console.WriteLine($"[relay] {relay.name}: room cleared, lamp _on = {lamp.Animator.GetBool("_on")}"));
            relay.OnRoomCleared.AddListener(() => node.gameObject.SetActive(false));
            relay.OnRoomCleared.AddListener(() => target.gameObject.SetActive(false));
        }

        /// <summary>
        /// The spawn room's floor (its top at the room's origin), ceiling and side walls on the "Ground"
        /// layer, a monster of the room dropped above the floor and a jump spring on it.
        /// </summary>
        private static void SpawnRoomBodies(RoomMB room)
        {
            Solid(room, "Floor", new Vector3(0, -0.5f, 0), new Vector2(26, 1));
            Solid(room, "Ceiling", new Vector3(0, 8.5f, 0), new Vector2(26, 1));
            Solid(room, "WallLeft", new Vector3(-12.5f, 0, 0), new Vector2(1, 16));
            Solid(room, "WallRight", new Vector3(12.5f, 0, 0), new Vector2(1, 16));

            var monster = new GameObject("Monster", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Mover));
            monster.transform.SetParent(room.transform, false);
            monster.transform.localPosition = new Vector3(-5, 4, 0);
            room.mons.Add(MonsterBody(monster));

            var spring = new GameObject("JumpSpring", typeof(Animator), typeof(SpriteRenderer), typeof(BoxCollider2D));
            spring.transform.SetParent(room.transform, false);
            spring.transform.localPosition = new Vector3(7, 0, 0);
            var trigger = spring.GetComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            trigger.size = new Vector2(1.5f, 0.5f);
            trigger.offset = new Vector2(0, 0.25f);
            spring.AddComponent<JumpSpring>().BounceVelocity = new Vector2(0, 12);
        }

        /// <summary>
        /// The monster gets 100 HP and a hitbox and stands in spikes that hurt monsters by 10 a
        /// second; a training dummy stands between it and the player, and a spawner drops a timing
        /// bomb from the pool at the dummy's feet 2 s after the start (out of their reach).
        /// </summary>
        private static void SpawnRoomDamage(RoomMB room)
        {
            var monster = room.GetComponentInChildren<MonsterActor>(true);
            MonsterHealth(monster.gameObject);

            var spikes = Child<BoxCollider2D>(room, "Spikes");
            spikes.transform.position = monster.transform.position + new Vector3(0, -3.5f, 0);
            spikes.isTrigger = true;
            spikes.size = new Vector2(3, 1);
            var volume = spikes.gameObject.AddComponent<DamageVolume>();
            volume.damage = 10;
            volume.damageDelay = 1;
            volume.targetFilter = Factions.Monster;

            var dummy = Child<BoxCollider2D>(room, "TrainingDummy");
            dummy.gameObject.layer = LayerMask.NameToLayer("Monster");
            dummy.transform.localPosition = new Vector3(-1, 0, 0);
            dummy.size = new Vector2(1, 2);
            dummy.offset = new Vector2(0, 1);
            AddHitbox(dummy.gameObject, new Vector2(1, 2), new Vector2(0, 1));
            dummy.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            dummy.gameObject.AddComponent<HitPoints>();
            dummy.gameObject.AddComponent<ScareCrowActor>();

            var spawner = Child<PooledPrefabSpawner>(room, "BombSpawner");
            spawner.transform.localPosition = new Vector3(-1, 0.5f, 0);
            spawner.prefab = PoolId(TimingBombNote);
            spawner.PreSpawnDelay = 2;
        }

        private static GameObject MonsterPrefab(string name)
        {
            var monster = Engine.CreatePrefab(name, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Mover));
            MonsterBody(monster);
            MonsterHealth(monster);
            return monster;
        }

        /// <summary>
        /// The walker's tree: walk right until a wall or a ledge, face the player, and if it can see
        /// the player walk up to 3 units from it, stop and shoot at it (half a second's wind-up, a
        /// second's recovery). Its launcher fires monster bullets.
        /// </summary>
        private static void Walks(BehaviorTree tree)
        {
            var launcher = Child<BulletLauncher>(tree, "Launcher");
            launcher.transform.localPosition = new Vector3(0, 0.5f, 0);
            launcher.BulletID = PoolId(BulletNote);
            launcher.BulletSpeed = 10;
            tree.Tasks.Add(new GroundMove { GoRight = true, MovementSpeed = 2 });
            tree.Tasks.Add(new FacePlayer());
            tree.Tasks.Add(new CanSeePlayer
            {
                BlockingLayers = LayerMask.GetMask("Ground", "Player"), maxDistance = 10, RayOffset = new Vector2(0, 0.5f)
            });
            tree.Tasks.Add(new GroundMoveToPlayer { nearEnough = 3, MovementSpeed = 2 });
            tree.Tasks.Add(new StopMoving());
            var toPlayer = new SharedVector3 { Name = "ToPlayer", IsShared = true };
            tree.Tasks.Add(new GetVectorToPlayer { StoreValue = toPlayer, RestrictedToLeftRight = true });
            tree.Tasks.Add(new ShootLauncherAttack { Direction = toPlayer, PreAttackTime = 0.5f, RecoveryTime = 1, TriggerKeyAttack = "_atk" });
        }

        /// <summary>
        /// A torch whose animator, entering its state (once: it keeps it when disabled), plays its sound and sets the music's "Torch"
        /// parameter; its light flickers on and off; its flame is drawn from a sized sprite and
        /// its embers from a sized prefab. Water drips from the ceiling above it, each drop making
        /// a sound where it lands hard enough.
        /// </summary>
        private static void Torch(RoomMB room)
        {
            var torch = new GameObject("Torch", typeof(SpriteRenderer), typeof(Animator));
            torch.transform.SetParent(room.transform, false);
            torch.transform.localPosition = new Vector3(-3, 2, 0);
            var sound = ScriptableObject.CreateInstance<PlayFmodOnStateEnter>();
            sound.SoundEvent = "event:/SFX/Scene/Torch";
            sound.EventParam["Flame"] = 1;
            var music = ScriptableObject.CreateInstance<NeonMusicChangeParam>();
            (music.eventParam, music.paramValue) = ("Torch", 1);
            torch.GetComponent<Animator>().behaviours.AddRange(new StateMachineBehaviour[] { sound, music });
            torch.AddComponent<KeepAnimatorStateOnDisable>();
            var light = torch.AddComponent<LightRandomSwitch>();
            (light.MinT, light.MaxT, light.lightSwitch) = (1, 3, true);
            var flame = torch.AddComponent<MultiSizedSprite>();
            flame.MSSConfig = ScriptableObject.CreateInstance<MultiSizedSpriteConfig>();
            flame.MSSConfig.data.Add(new MSSEntry { Multiplier = 1, FPS = 8, sprites = new List<Sprite> { Sprite("Flame1"), Sprite("Flame2") } });
            var embers = torch.AddComponent<MultiSizePrefab>();
            embers.MSPConfig = ScriptableObject.CreateInstance<MultiSizePrefabConfig>();
            embers.MSPConfig.data.Add(Engine.CreatePrefab("Embers", typeof(ParticleSystem)));

            var drip = Child<ParticleSystem>(room, "Drip");
            drip.transform.localPosition = new Vector3(-3, 7.5f, 0);
            var main = drip.main;
            (main.loop, main.startSpeed, main.gravityModifier) = (true, 0, 1);
            var emission = drip.emission;
            emission.rateOverTime = 0.5f;
            var collision = drip.collision;
            collision.enabled = true;
            var drops = drip.gameObject.AddComponent<NEON.Game.Audio.PlayOnParticleCollision>();
            (drops.ev, drops.SpeedThreshold) = ("event:/SFX/Scene/Drip", 5);
        }

        /// <summary>
        /// A nest, one of the linker room's monsters and one the player can kill, that hatches a
        /// monster into the room, then hides.
        /// </summary>
        private static void Nest(RoomMB room)
        {
            var nest = new GameObject("Nest", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Mover));
            nest.transform.SetParent(room.transform, false);
            nest.transform.localPosition = new Vector3(4, 2, 0);
            room.mons.Add(MonsterBody(nest));
            MonsterHealth(nest);
            var tree = nest.GetComponent<BehaviorTree>();
            tree.Tasks.Add(new SpawnMonster { MonsterPrefab = MonsterPrefab("Hatchling") });
            tree.Tasks.Add(new Hide { Duration = 9999 });
        }

        /// <summary>
        /// A bat that flies to a random point within 3 units, again and again.
        /// </summary>
        private static void Flyer(RoomMB room)
        {
            var bat = new GameObject("Bat", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Mover));
            bat.transform.SetParent(room.transform, false);
            bat.transform.localPosition = new Vector3(0, 5, 0);
            MonsterBody(bat);
            MonsterHealth(bat);
            bat.GetComponent<Mover>().HasGravity = false;
            bat.GetComponent<BehaviorTree>().Tasks.Add(new FlyAway { Distance = 3, MovementSpeed = 2 });
        }

        /// <summary>
        /// A monster's body: a circle on the "Monster" layer from its feet up.
        /// </summary>
        private static MonsterActor MonsterBody(GameObject monster)
        {
            monster.layer = LayerMask.NameToLayer("Monster");
            var body = monster.GetComponent<CircleCollider2D>();
            body.offset = new Vector2(0, 0.5f);
            var actor = monster.AddComponent<MonsterActor>();
            actor.shape = body;
            return actor;
        }

        /// <summary>
        /// 100 HP, a hitbox and an HP bar; its tree's "Die" branch plays the death, and it goes in
        /// the puff of pool 1.
        /// </summary>
        private static void MonsterHealth(GameObject monster)
        {
            monster.AddComponent<Animator>();
            monster.AddComponent<BehaviorTree>().EventBranches["Die"] = new List<Task> { new Die() };
            AddHitbox(monster, Vector2.one, new Vector2(0, 0.5f));
            var hp = monster.AddComponent<HitPoints>();
            hp.CurrentHp = hp.MaxHp = 100;
            Child<HPBar>(monster.transform, "HPBar").HP = hp;
            hp.EnableChangeId = true;
            hp.ExplodePrefabId = 1;
        }

        private static void Solid(RoomMB room, string name, Vector3 position, Vector2 size)
        {
            var box = Child<BoxCollider2D>(room, name);
            box.gameObject.layer = LayerMask.NameToLayer("Ground");
            box.transform.localPosition = position;
            box.size = size;
        }

        private static RoomMB Room(GameObject level, string name, RoomTypes type, Vector2Int grid, bool active)
        {
            var room = Child<RoomMB>(level.transform, name);
            room.RoomType = type;
            room.Grid = grid;
            room.transform.position = new Vector3(grid.x * 24, grid.y * 16, 0);
            room.RoomEdge = Child<BoxCollider2D>(room, "RoomEdge");
            room.RoomEdge.gameObject.layer = LayerMask.NameToLayer("Room");
            room.RoomEdge.isTrigger = true;
            room.RoomEdge.size = new Vector2(24, 16);
            room.gameObject.SetActive(active);
            return room;
        }

        /// <summary>
        /// A door on each side, keyed by its connector position, each joining the other.
        /// </summary>
        private static void Connect(RoomMB a, Vector2Int aSide, RoomMB b, Vector2Int bSide)
        {
            var doorA = Door(a, aSide);
            var doorB = Door(b, bSide);
            doorA.joiningDoor = doorB;
            doorB.joiningDoor = doorA;
        }

        private static Door Door(RoomMB room, Vector2Int side)
        {
            var go = new GameObject($"Door{side}", typeof(Animator), typeof(BoxCollider2D), typeof(Door));
            go.transform.SetParent(room.transform, false);
            go.transform.localPosition = new Vector3(side.x * 11, side.y * 7, 0);
            go.GetComponent<BoxCollider2D>().isTrigger = true;
            var door = go.GetComponent<Door>();
            room.Doors[side] = door;
            return door;
        }

        private static GameModeScenes Mode<T>(string scene) where T : GameMode
        {
            return new GameModeScenes { GameMode = typeof(T), sceneName = scene };
        }

        private static T Child<T>(Component parent, string name) where T : Component
        {
            return Child<T>(parent.transform, name);
        }

        private static T Child<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }
    }
}
