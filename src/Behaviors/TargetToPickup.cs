/*
 * Action that targets the first Pickup in the player's current room whose power-up matches type,
 * fixing Success or Failure in OnStart. CheckType turns each PickupType into a test: a type check
 * for coin, heart and key, and for Bomb a match against the BombPowerUp list.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Game.PowerUps;
using System.Collections.Generic;

namespace NEON.Behaviors
{
	public class TargetToPickup : Action
	{
		public PickupType type;
		public List<PowerUp> BombPowerUp;
		protected NPActor mon;
		protected PlayerActor player => (Global.GameMode as BattleMode).Player;
		protected TaskStatus status;

		public override void OnAwake()
		{
			mon = Owner.GetComponent<NPActor>();
			base.OnAwake();
		}

		public override void OnStart()
		{
			// Outside a room no search is made and the task fails.
			if (player.IsEnterRoom)
			{
				var pickups = player.CurrentRoom.GetComponentsInChildren<Pickup>();
				// Pickups are tested in the order GetComponentsInChildren returns them. The first
				// match wins and the rest are skipped.
				for (int i = 0; i < pickups.Length; i++)
				{
					if (CheckType(pickups[i].powerUp))
					{
						mon.SetTarget(pickups[i].gameObject);
						status = TaskStatus.Success;
						return;
					}
				}
			}

			status = TaskStatus.Failure;
		}

		protected bool CheckType(PowerUp powerUp)
		{
			switch (type)
			{
				case PickupType.Coin:
					return powerUp is CoinPowerUp;
				case PickupType.Heart:
					return powerUp is HeartPowerUp;
				case PickupType.Key:
					return powerUp is KeyPowerUp;
				case PickupType.Bomb:
					return isBombPowerPowerUp(powerUp);
				// Any PickupType without a case here never matches.
				default:
					return false;
			}
		}

		private bool isBombPowerPowerUp(PowerUp powerUp)
		{
			// With a null or empty list, no power-up counts as a bomb.
			if (BombPowerUp == null || BombPowerUp.Count == 0)
			{
				return false;
			}

			for (int i = 0; i < BombPowerUp.Count; i++)
			{
				// Equality against the listed PowerUp objects themselves, so only those exact
				// instances match.
				if (powerUp == BombPowerUp[i])
				{
					return true;
				}
			}
			return false;
		}

		public override TaskStatus OnUpdate()
		{
			return status;
		}
	}
}
