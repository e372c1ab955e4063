/*
 * Boots the battle scene without the walker and checks that HUD widgets follow game state. It
 * covers the counters and hearts, the boss bar and card, the bomb panel and indicator, the death
 * screen, prompts and speech bubbles, and small UI helpers. Each check changes state, runs one or
 * a few frames so the widgets can update, then finds the widget by type or by object name and
 * compares.
 */
using System.Linq;
using NEON.Framework;
using NEON.Framework.GamePlay;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Game.Managers;
using NEON.Game.ScriptableAssets;
using NEON.UI;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Jobs J1 to J5 and J8: the HUD of the battle scene and the UI helpers.
    /// </summary>
    public class HudTests : GameTest
    {
        private PlayerActor player;

        private void Start()
        {
            player = BootWithoutWalker();
        }

        /// <summary>
        /// Fails unless exactly one object of that type exists, so each widget is expected once in
        /// the scene.
        /// </summary>
        private static T Hud<T>() where T : Component => Object.FindObjectsOfType<T>().Single();

        /// <summary>
        /// Looks a label up by its game object's name; exactly one text component must have that
        /// name.
        /// </summary>
        private static string Text(string name) => Object.FindObjectsOfType<TMP_Text>().Single(t => t.name == name).text;

        [Fact]
        public void The_counters_and_the_hearts_row_follow_the_players_attributes()
        {
            Start();
            Global.PlayerState.attrs.Set("Coin", 7);
            Global.PlayerState.attrs.Set("Key", 2);
            Engine.Run(1);
            Assert.Equal(("7", "2"), (Text("Coins"), Text("Keys")));

            // One damage point takes six half hearts to five, drawn as two full hearts and a half
            // heart.
            player.GetComponent<Hearts>().TakeDamage(new DamageInfo { damage = 1, targetFilter = Factions.Player });
            Engine.Run(1);
            var slots = Hud<HeartsDisplay>().GetComponentsInChildren<Image>();
            Assert.Equal(new[] { "FullHeart", "FullHeart", "HalfHeart" }, slots.Select(s => s.sprite.name));
        }

        [Fact]
        public void A_boss_encounter_shows_the_bar_filled_by_the_bosss_health_and_its_card()
        {
            Start();
            // The bar stays invisible until a boss is met.
            var bar = Hud<BossHP>();
            Engine.Run(1);
            Assert.Equal(0, bar.GetComponent<CanvasGroup>().alpha);

            var boss = SpawnRoom.mons[0];
            var info = ScriptableObject.CreateInstance<BossInfo>();
            (info.Name, info.Description, info.Image) = ("Big One", "It is big.", new Sprite());
            // Any monster can serve as the boss. After the encounter event the bar shows, 25
            // health points read as a quarter-full bar, and the card takes the info's name, text
            // and image.
            Global.GetService<EventHub>().OnEncounterBoss(new[] { boss }, info);
            boss.GetComponent<HitPoints>().CurrentHp = 25;
            Engine.Run(1);
            Assert.Equal(1, bar.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(0.25f, bar.HpBar.fillAmount, 3);
            Assert.Equal(("Big One", "It is big."), (Text("BossName"), Text("BossText")));
            Assert.Same(info.Image, Hud<BossShow>().bossShowSprite.sprite);
        }

        [Fact]
        public void SwitchItem_opens_the_bomb_panel_then_cycles_the_bombs_until_it_closes_and_the_indicator_follows()
        {
            Start();
            var (fire, ice) = (player.Gun.BombTags[0], player.Gun.BombTags[1]);
            var indicator = Hud<HudBombIndicator>();

            // The first press opens the panel on the fire bomb and the second moves to ice, with
            // the indicator lighting only the current slot. After 70 frames the panel has closed,
            // so the next press only reopens it and the bomb stays ice.
            ReInput.PressAction("SwitchItem");
            Engine.Run(1);
            Assert.Same(fire, player.Gun.CurrentBomb);
            Assert.True(indicator.Indicators[0].activeSelf && !indicator.Indicators[1].activeSelf);
            ReInput.PressAction("SwitchItem");
            Engine.Run(1);
            Assert.Same(ice, player.Gun.CurrentBomb);
            Assert.True(indicator.Indicators[1].activeSelf && !indicator.Indicators[0].activeSelf);
            Engine.Run(70);
            ReInput.PressAction("SwitchItem");
            Engine.Run(1);
            Assert.Same(ice, player.Gun.CurrentBomb);

            // With the selector destroyed, SwitchItem no longer changes the bomb.
            Object.Destroy(Hud<BombSelector>().gameObject);
            Engine.Run(1);
            ReInput.PressAction("SwitchItem");
            Engine.Run(1);
            Assert.Same(ice, player.Gun.CurrentBomb);
        }

        [Fact]
        public void The_death_screen_comes_three_seconds_after_the_players_death_and_a_button_goes_to_the_title()
        {
            Start();
            var hud = Hud<BattleModeHud>();
            // Invoking the death event by hand, with a null source, is enough. At 170 frames the
            // death screen is still hidden, by 190 it shows, and 20 frames later time is stopped.
            player.GetComponent<Hearts>().OnDeathEvent.Invoke(null);
            Engine.Run(170);
            Assert.False(hud.DeathScreen.activeSelf);
            Engine.Run(20);
            Assert.True(hud.DeathScreen.activeSelf);
            Engine.Run(20);
            Assert.Equal(0, Time.timeScale);

            // Confirm leaves for the DemoMode scene and restores the time scale to 1.
            ReInput.PressAction("Confirm");
            RunUntil(() => SceneManager.GetSceneByName("DemoMode").isLoaded);
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void The_prompt_shows_what_the_player_can_use_and_a_god_speaks_in_a_bubble_while_near()
        {
            Start();
            var portal = Object.FindObjectOfType<Portal>();
            player.transform.position = portal.transform.position;
            Engine.Run(2);
            var prompt = Hud<InteractionPrompt>();
            Assert.True(prompt.gameObject.activeSelf);
            Assert.Equal("打开地图", Text("Prompt"));
            player.transform.position = portal.transform.position + Vector3.right * 5;
            Engine.Run(3);
            Assert.False(prompt.gameObject.activeSelf);
            // A copy of the prompt enabled while the quitting flag is set must still show when the
            // player later stands at the portal.
            Global.ApplicationIsQuitting = true;
            var early = Object.Instantiate(prompt.gameObject, prompt.transform.parent);
            early.SetActive(true);
            Engine.Run(1);
            Global.ApplicationIsQuitting = false;
            Engine.Run(1);
            player.transform.position = portal.transform.position;
            Engine.Run(2);
            Assert.True(early.activeSelf);
            player.transform.position = portal.transform.position + Vector3.right * 5;
            Engine.Run(3);

            // A trigger of radius 2 one unit away puts the player in reach, and the bubble shows
            // the speech. Moving the god 10 units away destroys the bubble, which the overloaded
            // bool of a Unity object reports as false.
            var god = new GameObject("God", typeof(CircleCollider2D)).AddComponent<GodActor>();
            god.GetComponent<CircleCollider2D>().isTrigger = true;
            god.GetComponent<CircleCollider2D>().radius = 2;
            god.Speech = "Hello";
            god.transform.position = player.transform.position + Vector3.right;
            Engine.Run(2);
            var bubble = Object.FindObjectsOfType<InteractionDialogue>().Single();
            Assert.Equal("Hello", bubble.itemDesc.text);
            god.transform.position += Vector3.right * 10;
            Engine.Run(3);
            Assert.False(bubble);
        }

        [Fact]
        public void Helpers_fade_pulse_follow_and_hand_on_the_seed()
        {
            Start();
            Engine.Run(60);
            var flash = Hud<ImageFader>().GetComponent<Image>();
            Assert.True(flash.canvasRenderer.GetAlpha() < 1);
            Assert.Same(Global.UICamera, Object.FindObjectsOfType<Canvas>().Single(c => c.name == "HUD").worldCamera);
            player.transform.position = Object.FindObjectOfType<Portal>().transform.position;
            Engine.Run(2);
            var pulse = Hud<PulsingUIElement>().GetComponent<TMP_Text>();
            var colour = pulse.color;
            Engine.Run(30);
            Assert.NotEqual(colour, pulse.color);
            // The object is kept inactive while the component is added and set up. Its Awake and
            // OnEnable therefore run only after mode and gradient are in place.
            var set = new GameObject("Set", typeof(TMP_Text));
            set.SetActive(false);
            var inspected = set.AddComponent<PulsingUIElement>();
            (inspected.mode, inspected.colorGrad) = (PulsingUIElement.pulsingMode.TMP, pulse.GetComponent<PulsingUIElement>().colorGrad);
            set.SetActive(true);
            colour = set.GetComponent<TMP_Text>().color;
            Engine.Run(30);
            Assert.NotEqual(colour, set.GetComponent<TMP_Text>().color);
            var marker = (RectTransform)Hud<UIFollowDebug>().transform;
            // The debug marker's anchored position equals the player's viewport point.
            Assert.Equal((Vector2)Camera.main.WorldToViewportPoint(player.transform.position), marker.anchoredPosition);

            // After two frames the seed field shows the game seed, and SyncToGameState writes an
            // edited field back to the game state.
            var demo = new GameObject("Demo").AddComponent<DemoHUD>();
            demo.SeedInput = new GameObject("Seed").AddComponent<TMP_InputField>();
            Engine.Run(2);
            Assert.Equal(Global.Gamestate.GameSeed, demo.SeedInput.text);
            demo.SeedInput.text = "abc";
            demo.SyncToGameState();
            Assert.Equal("abc", Global.Gamestate.GameSeed);
        }
    }
}
