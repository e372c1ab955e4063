/*
 * After the base start, fades in over half a second, holds, fades to black, then loads the next
 * scene as a BattleMode stage.
 */
using NEON.Framework;
using NEON.Game.GameModes;
using System.Collections;
using System.Collections.Generic;
using NEON.Game.Managers;
using UnityEngine;

public class BootLoader : GameMode
{
    public string NextSceneName = "Test_ChinaJoy";
    protected override IEnumerator Start()
    {
        yield return base.Start();
        Global.GetService<ScreenFader>().ToClear(0.5f);

        yield return new WaitForSeconds(1f);

        Global.GetService<ScreenFader>().ToBlack(0.5f);

        // Waiting out the 0.5 s fade keeps the stage change hidden behind black.
        yield return new WaitForSeconds(0.5f);

        Global.ChangeStage<BattleMode>(NextSceneName);
    }
}
