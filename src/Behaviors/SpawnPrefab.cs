/*
 * Action that takes a pooled object by PrefabID from the battle mode's PoolsManager and places it
 * at the owner's position or at SpawnPosition, optionally rounded to whole units. It parents the
 * object to the player's current room, gives it a life span, and succeeds.
 */
using NEON.Framework;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using NEON.Game.GameModes;

namespace NEON.Behaviors
{
	[TaskCategory("NEON/Spawn")]
	public class SpawnPrefab : Action
	{
		protected TaskStatus status = TaskStatus.Running;
		public int PrefabID;
		public bool SpawnToCurrentPosition = true;
		public float LifeSpan;
		public bool SnapToGrid;
		public SharedVector3 SpawnPosition;


		protected Actor mon;

		public override void OnAwake()
		{
			base.OnAwake();

			mon = Owner.GetComponent<Actor>();
		}
			

		public override void OnStart()
		{
			RoomMB room = (Global.GameMode as BattleMode).Player.CurrentRoom;

			PoolsManager poolManager = (Global.GameMode as BattleMode).PoolsManager;

			Vector3 spawnPosition = SpawnToCurrentPosition ? mon.transform.position : SpawnPosition.Value;

			// Snapping rounds x and y and zeroes z; e.g. (2.6, -1.4, 5) becomes (3, -1, 0).
			spawnPosition = SnapToGrid ? new Vector3(Mathf.RoundToInt(spawnPosition.x), Mathf.RoundToInt(spawnPosition.y),0f) : spawnPosition;
			var pe = poolManager.Spawn<Poolable>(PrefabID, spawnPosition, true);
			pe.transform.parent = room.transform;
			pe.transform.position = spawnPosition;

			pe.SetLifeSpan(LifeSpan);

			status = TaskStatus.Success;
		}

		public override TaskStatus OnUpdate()
		{
			return status;
		}
	}
}
