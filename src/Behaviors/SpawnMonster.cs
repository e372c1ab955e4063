/*
 * Action that spawns one monster from a prefab into the owner's room, at SpawnDistance along
 * SpawnDirection. It then gives the monster a sudden push along that direction at SpawnSpeed,
 * decaying by SpawnSpeedDecay on both axes. DoSpawn is virtual and returns the new monster so
 * subclasses can add to it.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using UnityEngine;

namespace NEON.Behaviors
{
	[TaskCategory("NEON/Spawn")]
	public class SpawnMonster : Action
	{

		public SharedGameObject MonsterPrefab;
		public float SpawnDistance;
		public SharedBool RandomDirection = false; //是否随机方向出现
		public SharedVector2 SpawnDirection = Vector2.zero; //在 距离怪物 distance时 出现的位置  
		public SharedFloat SpawnSpeed = 5f;
		public float SpawnSpeedDecay = 25;
		public bool IgnorLoot = true;//是否会因自身的CharacterView为none而掉落一些列东西



		protected TaskStatus status = TaskStatus.Failure;



		public override void OnStart()
		{
			if (MonsterPrefab == null)
			{
				status = TaskStatus.Failure;
				return;
			}

			DoSpawn();

			status = TaskStatus.Success;
		}

		public virtual MonsterActor DoSpawn()
		{
			RoomMB room = Owner.GetComponentInParent<RoomMB>();


			if (RandomDirection.Value)
			{
				// The random direction is written back into the shared variable, so it stays set
				// for later runs and for other readers.
				SpawnDirection = Random.insideUnitCircle.normalized;
			}

			// A zero direction spawns the monster at the owner's position and adds no push.
			MonsterActor monster = room.SpawnMonster(
				MonsterPrefab.Value,
				this.transform.position + (Vector3)(SpawnDirection.Value * SpawnDistance),
				true,
				IgnorLoot);

            Mover MonMover = monster.gameObject.GetComponent<Mover>();

			MonMover.SuddenForce.AddForce(SpawnDirection.Value * SpawnSpeed.Value,
			new Vector2(SpawnSpeedDecay, SpawnSpeedDecay), false);


            return monster;
		}

		public override TaskStatus OnUpdate()
		{
			return status;
		}
	}
}
