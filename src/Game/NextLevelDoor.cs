/*
 * Door that ends a level. Once the player interacts, a coroutine fades out and either goes to the
 * thanks stage on level 4 or advances the Level attribute, updates the theme and player state, and
 * loads SceneName as a new battle stage. The door hides itself on Start and, if set to appear on
 * clear, shows again when all its room's monsters are dead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using NEON.Framework;
using NEON.Game.GameModes;
using NEON.Game.LootSystem;
using NEON.Game.Managers;
using NEON.Game.PowerUps;
using NEON.GDC;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;


namespace NEON.Game
{
    [SelectionBase]
    public class NextLevelDoor : MonoBehaviour, IInteractable
    {
        public PlayerStateStringFloat addPlayerstateValues;
        public PlayerStateStringFloat SetPlayerstateValues;

        /// <summary>
        /// Named global value used as the transition length in seconds.
        /// </summary>
        private readonly GlobalVariable DoorTransitionDuration = "DoorTransition";

        [FMODUnity.EventRef] private string nextLevelDefaultMusic = "";

        public string SceneName = "Test1";
        public RoomActivationMethod SpawnWhen;

        /// <summary>
        /// Set when a transition starts, so CanInteract refuses any further use.
        /// </summary>
        private bool interacted = false;

        public LocalizedString interactionPrompt;

        public bool bWasOpen;

        public void Interact(Actor a)
        {
            // Level is read here, before RoomTransition increments it.
            if (Global.Gamestate.attrs.i("Level") == 4)
            {
                StartCoroutine(Thanks());
            }
            else
            {
                StartCoroutine(RoomTransition());
            }
        }

        private IEnumerator Thanks()
        {
            interacted = true;
            Global.GetService<ScreenFader>().ToBlack(1f);
            // A real-time wait, so the delay ignores time scale.
            yield return new WaitForSecondsRealtime(1f);
            Global.ChangeStage<SingleScreenMode>("ThanksPlaying");
        }

        public InteractionData GetInteractionData()
        {
            return new InteractionData(interactionPrompt);
        }

        public bool CanInteract()
        {
            return !interacted;
        }

        public bool ManualInteraction()
        {
            return true;
        }

        private IEnumerator RoomTransition()
        {
            interacted = true;
            RoomMB prevRoom = GetComponentInParent<RoomMB>();

            // Announces the exit with the door's parent room before any fading starts.
            Global.GetService<EventHub>().OnPlayerExitsRoom.Invoke(prevRoom);

            var screenFader = Global.GetService<ScreenFader>();

            var player = (Global.GameMode as BattleMode).Player;

            var inputMan = Global.GetService<PlayerInputManager>();
            // Player input and movement stop before the fade begins.
            inputMan.DisablePlayerInput(true);

            player.Movement = 0;
            
            // 离开当前关卡，返回主城的时候可以到只连接到主城的lp房
            BattleMode.Instance.ClearExploredLinkerRooms();

            screenFader.ToBlack(DoorTransitionDuration);
            yield return new WaitForSeconds(DoorTransitionDuration);

            inputMan.DisableFor(DoorTransitionDuration);

            // 清弹幕
            foreach (var projectile in Global.GetService<PoolsManager>().GetComponentsInChildren<Projectile>())
            {
                projectile.Despawn();
            }

            Global.GetService<NeonMusic>().AttemptToPlay("");

            // Level goes up by one before the level-cross effect.
            Global.Gamestate.attrs.Set("Level", Global.Gamestate.attrs.Get("Level") + 1);

            yield return screenFader.DoLevelCross();

            // The theme index is the level before the increment: leaving level 2 sets Level to 3
            // and the theme to 2.
            var level = (int)(Global.Gamestate.attrs.Get("Level")) - 1;
            if (BattleMode.Instance != null)
            {
                BattleMode.Instance.SetGameTheme(level);
            }

            var myPlayerState = Global.PlayerState.attrs;
            foreach (var incomingState in addPlayerstateValues)
            {
                myPlayerState.Set(incomingState.Key, myPlayerState.Get(incomingState.Key) + incomingState.Value);
            }

            // Applied after the additions, so a key in both lists ends at its set value.
            foreach (var incomingState in SetPlayerstateValues)
            {
                myPlayerState.Set(incomingState.Key, incomingState.Value);
            }

            // The stage change comes before a fade back in over twice the transition length.
            Global.ChangeStage<BattleMode>(SceneName);
            screenFader.ToClear(DoorTransitionDuration * 2);
            yield return new WaitForSeconds(DoorTransitionDuration * 2);
        }

        private void Start()
        {
            // Starts hidden; only OnMonsterCleared re-shows it here, and the other methods leave
            // it hidden.
            gameObject.SetActive(false);
            switch (SpawnWhen)
            {
                case RoomActivationMethod.OnPlayerEntersRoom:
                    break;
                case RoomActivationMethod.OnMonsterCleared:
                    GetComponentInParent<RoomMB>().OnAllMonsterDead
                        .AddListener((RoomMB r) => { gameObject.SetActive(true); });
                    break;
                case RoomActivationMethod.Manual:
                    break;
                default:
                    // Unknown activation values throw.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void CheckWasOpen()
        {
            // bWasOpen is set by WasOpen only when an Animator exists; this pushes it into the
            // animator's _wasOpen flag.
            if (bWasOpen)
            {
                var animator = GetComponent<Animator>();
                if (animator)
                    animator.SetBool("_wasOpen", true);
            }
        }

        public void WasOpen()
        {
            if (GetComponent<Animator>())
                bWasOpen = true;
        }
    }
}
