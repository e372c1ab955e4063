/*
 * Drives the battle HUD's reactions to the player: it spawns an interaction dialogue whenever the
 * player state reports a god seeing the player, and it runs a death sequence once the battle
 * player dies. Start first waits for the player state and hooks the god event. It then waits until
 * the game mode is a BattleMode with a player, and only then hooks the death event. The death
 * sequence shows the death screen, freezes time and waits for a button, possibly opening a web
 * link. It then restores time and fades into the demo stage.
 */
using System.Collections;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Framework;
using NEON.Game.Managers;
using Rewired;
using UnityEngine;

namespace NEON.UI
{
    public class BattleModeHud : MonoBehaviour
    {
        public Canvas canvas;
        public GameObject DeathScreen;
        public GameObject DialoguePrefab;

        private IEnumerator Start()
        {
            BattleMode bm;
            while (Global.GetPlayerState<NEONPlayerState>() == null) yield return null;
            // Each raise of this event adds a new dialogue under the canvas, and that dialogue
            // destroys itself once the player leaves the god's range or starts interacting.
            Global.GetPlayerState<NEONPlayerState>().OnGodSeesPlayer += overlappedInteractable =>
            {
                var god = overlappedInteractable as GodActor;

                var dialogue = Instantiate(DialoguePrefab, canvas.transform).GetComponent<InteractionDialogue>();
                dialogue.god = god;
                dialogue.Setup(overlappedInteractable.GetInteractionData());
            };

            while ((bm = Global.GameMode as BattleMode) == null || bm.Player == null)
                yield return null;

            bm.Player.GetComponent<Killable>().OnDeathEvent.AddListener(source => StartCoroutine(DeathSequence()));

            yield break;
        }


        private IEnumerator DeathSequence()
        {
            // The wait is in real time, so the 3 s delay holds whatever the time scale is at the
            // moment of death.
            yield return new WaitForSecondsRealtime(3f);

            DeathScreen.SetActive(true);
            Global.GetService<ScreenFader>().ToClear(.1f);
            yield return new WaitForSeconds(.2f);
            // The short scaled wait has to come before time is frozen; afterwards the input loop
            // only yields single frames, which still advance while timeScale is zero.
            Time.timeScale = 0f;

            var wait = true;
            while (wait)
            {
                // SwitchItem and Bomb are tested before the any-button check, so those two buttons
                // open a link as well as ending the wait.
                if (ReInput.players.GetPlayer(0).GetButtonDown("SwitchItem"))
                {
                    wait = false;
                    Application.OpenURL("https://discordapp.com/invite/example");
                }
                else if (ReInput.players.GetPlayer(0).GetButtonDown("Bomb"))
                {
                    wait = false;
                    Application.OpenURL("https://store.steampowered.com/app/0/Example_Game");
                }
                else if (ReInput.controllers.GetAnyButtonDown())
                {
                    wait = false;
                }

                yield return null;
            }

            RestartToDemoMode();
        }

        private void RestartToDemoMode()
        {
            // Time scale is restored before DoRestart, whose one-second wait is in scaled time and
            // would not elapse at zero.
            Time.timeScale = 1f;
            StartCoroutine(DoRestart());
        }

        private IEnumerator DoRestart()
        {
            Global.GetService<ScreenFader>().ToBlack(1f);
            yield return new WaitForSeconds(1f);
            Global.ChangeStage<DemoMainScreenMode>("DemoMode");
        }
    }
}
