/*
 * Title-screen mode. After base startup it shows the cursor and fades in, then waits for player 0
 * to press Confirm or for a LoadBattleScene call. Either path removes the Confirm handler, fades
 * to black over half a second and switches to a BattleMode stage. NextSceneName is used when no
 * scene is named.
 */
using NEON.Framework;
using NEON.Game.Managers;
using Rewired;
using System.Collections;
using UnityEngine;

namespace NEON.Game.GameModes
{
    public class DemoMainScreenMode : GameMode
    {
        public string NextSceneName = "Test_PAN";

        public void LoadBattleScene(string scenename) => StartCoroutine(FadeAndChangeScene(scenename));

        protected override IEnumerator Start()
        {
            yield return base.Start();
            Cursor.visible = true;
            Global.GetService<ScreenFader>().ToClear(0.5f);
            ReInput.players.GetPlayer(0).AddInputEventDelegate(buttonPress, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Confirm");
        }

        void buttonPress(InputActionEventData data)
        {
            StartCoroutine(FadeAndChangeScene());
        }

        IEnumerator FadeAndChangeScene(string scenename = null)
        {
            // Removing the handler first keeps further presses from starting more scene changes
            // during the fade.
            ReInput.players.GetPlayer(0).RemoveInputEventDelegate(buttonPress);
            Global.GetService<ScreenFader>().ToBlack(0.5f);
            // Waits for the 0.5 s fade to finish so the stage switch happens on a black screen.
            yield return new WaitForSeconds(0.5f);
            if (scenename == null)
                Global.ChangeStage<BattleMode>(NextSceneName);
            else
                Global.ChangeStage<BattleMode>(scenename);
        }
    }
}
