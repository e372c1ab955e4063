/*
 * Sends each added power-up to the pickup display slot that matches its background color. Start
 * waits for the global instance, then installs SwitchItems as the player state's power-up
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Game.Managers;
using NEON.Game.PowerUps;
using NEON.UI;
using UnityEngine;

public class PickupManage : MonoBehaviour
{
	public PickedUpItem[] PickedUpItems;

	IEnumerator Start()
	{
		// Checks once per frame. The assignment below replaces any earlier callback rather than
		// adding to it.
		while (!Global.Instance)
		{
			yield return null;
		}

		(Global.PlayerState as NEONPlayerState).OnAddPowerup = SwitchItems;
	}

	public void SwitchItems(NEON.Game.PowerUps.PowerUp p)
	{
		// Slots 0 to 5 map in order to None, Green, Blue, Pink, Yellow and Purple, so the array
		// needs at least six entries. Any other value does nothing.
		switch (p.BackGroundPrefab)
		{
			case PowerUpBackGroundPrefab.None:
				PickedUpItems[0].TriggerPickedUpAnimation(p);
				break;
			case PowerUpBackGroundPrefab.Green:
				PickedUpItems[1].TriggerPickedUpAnimation(p);
				break;
			case PowerUpBackGroundPrefab.Blue:
				PickedUpItems[2].TriggerPickedUpAnimation(p);
				break;
			case PowerUpBackGroundPrefab.Pink:
				PickedUpItems[3].TriggerPickedUpAnimation(p);
				break;
			case PowerUpBackGroundPrefab.Yellow:
				PickedUpItems[4].TriggerPickedUpAnimation(p);
				break;
			case PowerUpBackGroundPrefab.Purple:
				PickedUpItems[5].TriggerPickedUpAnimation(p);
				break;
		}
	}
}
