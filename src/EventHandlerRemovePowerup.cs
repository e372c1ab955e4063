/*
 * When activated, removes banner-showing pickups from the enclosing room but keeps the passed
 * component.
 */
using NEON.Game;
using Sirenix.OdinInspector;
using UnityEngine;

public class EventHandlerRemovePowerup : EventHandler
{
	public override void OnActivated(Component com)
	{
		RoomMB roomMb = GetComponentInParent<RoomMB>();
		if (roomMb == null)
		{
			Debug.LogError($"EventHandlerRemovePowerup 找不到房间");
			return;
		}

		var pickups = roomMb.GetComponentsInChildren<Pickup>();

		foreach (var pickup in pickups)
		{
			if (pickup != com)
			{
				// DestroyImmediate removes the object at once instead of at the end of the frame.
				if (pickup.powerUp.showBanner)
					DestroyImmediate(pickup.gameObject);
			}
		}
	}
}
