/*
 * Runs a splash screen as one coroutine. It waits until the Global instance exists, registers
 * itself as the current game mode and fades in. It then polls player 0's input once per frame
 * until a press ends the wait, fades out and changes to the demo stage.
 */
using System.Collections;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Game.Managers;
using Rewired;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.GDC
{
    public class SingleScreenMode : GameMode
    {
        public float inputDelay = 0f;

        /// <summary>
        /// When left empty, any controller button ends the wait; otherwise only this named action
        /// for player 0 does.
        /// </summary>
        [InfoBox("空为任何按键")]
        public string WaitForAction;

        private IEnumerator Start()
        {
            while (Global.Instance == null)
            {
                yield return null;
            }
            Global.Instance.SetGameMode(this);

            Global.GetService<ScreenFader>().ToClear(1f);
            yield return new WaitForSeconds(inputDelay);
            bool wait = true;
            // The two link actions are checked before the exit action, so they win when pressed in
            // the same frame; each one opens a web page and then leaves.
            while (wait)
            {
                if (ReInput.players.GetPlayer(0).GetButtonDown("SwitchItem"))
                {
                    wait = false;
                    Application.OpenURL("https://discordapp.com/invite/example");
                }
                else if (ReInput.players.GetPlayer(0).GetButtonDown("Bomb"))
                {
                    wait = false;
                    Application.OpenURL("https://store.steampowered.com/app/STEAM_APP_ID/Neon_Abyss");
                }
                else if (string.IsNullOrEmpty(WaitForAction) ? ReInput.controllers.GetAnyButtonDown() : ReInput.players.GetPlayer(0).GetButtonDown(WaitForAction))
                {
                    wait = false;
                }

                yield return null;
            }

            Global.GetService<ScreenFader>().ToBlack(1f);
            // Waits out the one-second fade before changing stage.
            yield return new WaitForSeconds(1f);

            Global.ChangeStage<DemoMainScreenMode>("DemoMode");
        }
    }
}
