/*
 * Game mode for the battle stage. When the base mode raises OnGameModeLoaded, WaitForLoading polls
 * the ILoading objects and then raises OnGameModeLoadingFinished. That event places the player in
 * the level's root room and, on its first firing only, plays the intro overlay. Start applies the
 * theme, registers two debug cheats, advances the saved level type, records explored linker rooms
 * from room-entry events and adds a lang console command. The placement methods activate the
 * target room, reveal its hidden non-secret neighbours and then raise the room-entry event.
 */
using NEON.Framework;
using NEON.Game.Managers;
using Rewired;
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using NEON.Game.Level;

namespace NEON.Game.GameModes
{
    public class BattleMode : GameMode
    {
        [NonSerialized, ShowInInspector]
        public StringVector2 MonsterHpRegistry;

        public UnityEvent OnGameModeLoadingFinished;
        public PlayerActor Player;
        public Camera UICamera;
        /// <summary>
        /// Set in Awake; the last BattleMode to wake overwrites it.
        /// </summary>
        public static BattleMode Instance;
        private ThemeManager GameThemeManager;
        public int ThemeNum;




        /// <summary>
        /// Services are looked up on every access, not cached.
        /// </summary>
        public PlayerInputManager InputManager => Global.GetService<PlayerInputManager>();
        public PoolsManager PoolsManager => Global.GetService<PoolsManager>();

        /// <summary>
        /// Saved game-state value under the key LevelType; Start cycles it through 0 to
        /// NumOfLevelType - 1.
        /// </summary>
        private GameStateSavedValue LevelType = "LevelType";
        private int NumOfLevelType = 3;

        public List<RoomMB> ExploredLinkerRooms = new();
        [NonSerialized]
        public bool isFirstTime = true;

        private void Awake()
        {
            // PutPlayerActorInSpawn is added before OneTimeEvent, so the player is placed before
            // the intro starts.
            OnGameModeLoadingFinished.AddListener(PutPlayerActorInSpawn);
            OnGameModeLoaded.AddListener(() => StartCoroutine(WaitForLoading()));
            OnGameModeLoadingFinished.AddListener(OneTimeEvent);
            MonsterHpRegistry = new StringVector2();
            Instance = this;
            GameThemeManager = new ThemeManager();
        }

        public ThemeManager GetGameThemeManager()
        {
            if (GameThemeManager != null)
            {
                // ThemeNum is applied again on each call, so a SetGameTheme made since the last
                // call takes effect here.
                GameThemeManager.Theme = (ThemeManager.VisualTheme)ThemeNum;
                return GameThemeManager;
            }
            else
            {
                Debug.LogWarning("GameThemeManager is null !!!");
                return null;
            }
        }

        public void SetGameTheme(int themeNum)
        {
            // Clamped to the range 0..9: for example, 12 becomes 9 and -3 becomes 0.
            if (themeNum > 9)
                themeNum = 9;
            if (themeNum < 0)
                themeNum = 0;
            this.ThemeNum = themeNum;


        }
        public void SetGameTheme(ThemeManager.VisualTheme theme)
        {
            SetGameTheme((int)theme);
        }

        IEnumerator WaitForLoading()
        {
            // The ILoading list is captured once, so objects created after this point are not
            // waited on. The loop polls once per frame until every captured object reports isDone
            // or has been destroyed.
            var loadingObjects = FindObjectsOfType<MonoBehaviour>().OfType<ILoading>().ToArray();
            while (!loadingObjects.All(l => (MonoBehaviour)l == null || l.isDone))
            {
                foreach (var c in loadingObjects)
                    if ((MonoBehaviour)c != null && !c.isDone)
                        Debug.Log((c as MonoBehaviour).gameObject.name + " is still loading");
                yield return null;
            }
            OnGameModeLoadingFinished.Invoke();
        }
        void OneTimeEvent()
        {
            // Because the listener removes itself, the intro runs only on the first loading
            // finish; later firings only place the player.
            StartCoroutine(FirstTime());
            OnGameModeLoadingFinished.RemoveListener(OneTimeEvent);
            isFirstTime = false;
        }
        IEnumerator FirstTime()
        {
            var fader = Global.GetService<ScreenFader>();
            fader.NoGoingBack.gameObject.SetActive(true);
            fader.NoGoingBack.alpha = 0;
            // timeScale is forced to 0 each frame so gameplay stays frozen, and unscaled time
            // drives the alpha, giving about one second to fade in.
            while (fader.NoGoingBack.alpha < 1)
            {
                fader.NoGoingBack.alpha += Time.unscaledDeltaTime;
                Time.timeScale = 0;
                yield return null;

            }
            // A realtime wait is needed because timeScale is 0 and a scaled wait would not finish.
            yield return new WaitForSecondsRealtime(2);
            while (fader.NoGoingBack.alpha > 0)
            {

                fader.NoGoingBack.alpha -= Time.unscaledDeltaTime;
                Time.timeScale = 0;
                yield return null;
            }
            fader.NoGoingBack.gameObject.SetActive(false);
            // After the overlay closes, the fader's pauser is called and the screen fades clear
            // over 1 second.
            fader.pauser.Pause();
            fader.ToClear(1);
        }
        protected override IEnumerator Start()
        {
            if (GameThemeManager != null)
                GameThemeManager.Theme = (ThemeManager.VisualTheme)ThemeNum;
            yield return base.Start();


            // Cheat action: opens the current room's doors through OpenDoorWhenMonsterAllDead and
            // then force-kills every MonsterActor under the Level.
            ReInput.players.GetPlayer(0).AddInputEventDelegate(d =>
            {
                if (!Application.isPlaying)
                    return;
                RoomMB room = ((BattleMode)Global.GameMode).Player.CurrentRoom;
                room.OpenDoorWhenMonsterAllDead(room);
                var level = FindObjectOfType<Level.Level>();
                if (!level)
                    return;
                foreach (var m in level.GetComponentsInChildren<MonsterActor>())
                    m.GetComponent<HitPoints>().ForceDie();
            }, UpdateLoopType.Update, InputActionEventType.ButtonPressed, "Cheat", new object[] { 1f });

            ReInput.players.GetPlayer(0).AddInputEventDelegate(d =>
            {
                if (!Application.isPlaying)
                    return;
                var hp = ((BattleMode)Global.GameMode).Player.GetComponent<Hearts>();
                // Cheat2 flips the player's UnKillable flag on each press.
                hp.UnKillable = !hp.UnKillable;
            }, UpdateLoopType.Update, InputActionEventType.ButtonPressed, "Cheat2", new object[] { 1f });

            // Moves the saved level type forward by one on each start and wraps around: with 3
            // types, 2 becomes 0.
            LevelType.Set(((float)LevelType + 1) % NumOfLevelType);
            // The Level attribute is reset to 1 on every battle start.
            Global.Gamestate.attrs["Level"] = 1d;
            EventHub e = Global.GetService<EventHub>();
            // Every room entered is offered to AddExploredLinkerRooms, which keeps only linker
            // rooms.
            e.OnPlayerEntersRoom += (RoomMB r) =>
            {
                AddExploredLinkerRooms(r);
            };

            Global.GetService<InGameConsole>().RegisterCommand("lang", args =>
            {
                // No argument asks for a code, one argument switches the language, and more than
                // one argument returns Error.
                switch (args.Length)
                {
                    case 0:
                        return "Please enter a language code";
                    case 1:
                        try
                        {
                            // A language name that I2 already knows is used as given; otherwise
                            // the short codes en and cn map to full names. Any other code leaves
                            // the language unchanged, though the reply is still Language changed.
                            if (I2.Loc.LocalizationManager.HasLanguage(args[0]))
                            {
                                I2.Loc.LocalizationManager.CurrentLanguage = args[0];
                            }
                            else
                            {
                                switch (args[0])
                                {
                                    case "en":
                                        I2.Loc.LocalizationManager.CurrentLanguage = "English (United States)";
                                        break;
                                    case "cn":
                                        I2.Loc.LocalizationManager.CurrentLanguage = "Chinese (Simplified)";
                                        break;
                                    default:
                                        break;
                                }
                            }

                            return "Language changed";
                        }
                        catch (Exception ex)
                        {
                            return ex.ToString();
                        }
                    default:
                        return "Error";
                }
            });
        }

        void PutPlayerActorInSpawn()
        {
            // A null room means the level's root room; false makes PlayerSpawnPoint preferred over
            // Portal.
            PutPlayerActorInRoom(null, false);
        }
        public void PutPlayerActorInRoom(RoomMB r = null, bool putInportal = true)
        {
            MonoBehaviour spawnPoint = null;

            // Without a Level, no room is entered, and the player goes to a PlayerSpawnPoint or
            // else to a Portal.
            if (r == null)
            {
                Level.Level level = FindObjectOfType<Level.Level>();
                if (level)
                {
                    r = level.root.RoomObject.GetComponent<RoomMB>();
                }
                else
                {
                    spawnPoint = FindObjectOfType<PlayerSpawnPoint>();
                    if (!spawnPoint)
                        spawnPoint = FindObjectOfType<Portal>();
                }
            }

            EventHub e = Global.GetService<EventHub>();

            if (r)
            {
                r.gameObject.SetActive(true);
                // With putInportal true, spawnPoint is still null here, so the next step picks the
                // Portal.
                if (!putInportal)
                    spawnPoint = FindObjectOfType<PlayerSpawnPoint>();
                if (!spawnPoint)
                    spawnPoint = FindObjectOfType<Portal>();
                r.ExploreState = RoomExplorationState.Active;
                foreach (RoomMB neighbour in r.GetJoiningRooms())
                {
                    // Secret rooms stay hidden, and rooms already revealed or active are not
                    // announced again.
                    if (neighbour.ExploreState == RoomExplorationState.Hidden && neighbour.RoomType != RoomTypes.Secret)
                    {
                        neighbour.ExploreState = RoomExplorationState.Revealed;
                        e.OnRoomRevealed.Invoke(neighbour);
                    }
                }
            }
            // The player's position stays unchanged when neither a spawn point nor a portal
            // exists.
            if (spawnPoint)
                Player.transform.position = spawnPoint.transform.position;
            if (r)
            {
                // Raised after the move; this event also feeds AddExploredLinkerRooms through the
                // handler added in Start.
                e.OnPlayerEntersRoom.Invoke(r);
            }
        }
        public void PutPlayerActorToLastDoor(RoomMB r, Door LastDoor = null)
        {
            MonoBehaviour spawnPoint = null;

            // If this room is not empty, ready to fill into the actor.

            EventHub e = Global.GetService<EventHub>();

            if (r)
            {
                r.gameObject.SetActive(true);
                r.ExploreState = RoomExplorationState.Active;
                // Mark the joining rooms as "revealed"

                foreach (RoomMB neighbour in r.GetJoiningRooms())
                {
                    if (neighbour.ExploreState == RoomExplorationState.Hidden && neighbour.RoomType != RoomTypes.Secret)
                    {
                        neighbour.ExploreState = RoomExplorationState.Revealed;
                        e.OnRoomRevealed.Invoke(neighbour);
                    }
                }
            }
            // The actor is located in the same position as the door
            if (LastDoor)
            {
                Player.transform.position = LastDoor.transform.position;
            }
            else
            {
                // Without a door, PlayerSpawnPoint is preferred and Portal is the fallback; one of
                // the two must exist in the scene.
                spawnPoint = FindObjectOfType<PlayerSpawnPoint>();
                if (!spawnPoint)
                {
                    spawnPoint = FindObjectOfType<Portal>();
                }
                Player.transform.position = spawnPoint.transform.position;
            }
            if (r)
            {
                e.OnPlayerEntersRoom.Invoke(r);
            }
        }

        /// <summary>
        /// Each stage change loads a scene by name: the demo title screen here, the boot scene
        /// below.
        /// </summary>
        public void GoBackToStartScene() => Global.ChangeStage<DemoMainScreenMode>("DemoMode");
        public void RestartTheGame() => Global.ChangeStage<BootLoader>("BootBattle");

        /// <summary>
        /// Only Linker rooms are recorded, and each room at most once.
        /// </summary>
        public void AddExploredLinkerRooms(RoomMB r)
        {
            // Add visits to the room of the connecting room type to the list
            if (r.RoomType is not RoomTypes.Linker)
                return;
            if (!ExploredLinkerRooms.Contains(r))
            {
                ExploredLinkerRooms.Add(r);
            }

        }

        public void ClearExploredLinkerRooms()
        {
            //Clean up the visited linker room records
            ExploredLinkerRooms.Clear();
        }
    }
}
