/*
 * Action that spawns MonsterPrefab into the owner's room over time. A coroutine repeats rounds
 * until SpawnNumber monsters have been placed, waiting SpawnTime seconds after each round. Each
 * round samples points at a random angle, between MinDistance and MaxDistance from the owner. It
 * accepts a point only if a circle of the owner's collider radius touches no Ground and the point
 * lies inside the room edge. The task reports Running until the coroutine sets Success.
 */
using System.Collections;
using System.Collections.Generic;
using NEON.Game;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace NEON.Behaviors
{
	[TaskCategory("NEON/Spawn")]

	public class SpawnMonsterInDistance : Action
	{
		public SharedGameObject MonsterPrefab;
		public SharedFloat MaxDistance = 3;
		public SharedFloat MinDistance = 1;
		public SharedInt SpawnNumber = 5;
		public SharedFloat SpawnTime = 0.5f;
		protected int CurrentSpawned;
		public bool IgnorLoot = true;


		private TaskStatus status = TaskStatus.Failure;

		protected MonsterActor monster;

		public BoxCollider2D RoomEdge;
		public override void OnAwake()
		{
			base.OnAwake();

			RoomEdge = Owner.GetComponentInParent<RoomMB>().RoomEdge;
			monster = GetComponent<MonsterActor>();
		}

		public override void OnStart()
		{
			base.OnStart();
			if (MonsterPrefab.Value == null)
			{
				status = TaskStatus.Failure;
				return;
			}
			CurrentSpawned = 0;
			StartCoroutine(SpawnMonster());

		}
		public override TaskStatus OnUpdate()
		{
			return status;
		}
		private IEnumerator SpawnMonster()
		{
			status = TaskStatus.Running;
			// A do-while runs at least one round, even when SpawnNumber is zero or below.
			do
			{
				// The owner's own circle radius serves as the clearance for the spawned monster.
				CircleCollider2D shape = monster.shape as CircleCollider2D;
				int mask = LayerMask.GetMask("Ground");
				bool find = false;
				// The counter stops the loop only after it drops below zero, which allows up to 11
				// samples per round. A round that finds no free spot spawns nothing but still
				// waits, so the outer loop keeps going until enough spawns succeed.
				int maxTryCount = 10;
				Vector3 target = this.transform.position;
				do
				{
					target = Random.insideUnitCircle.normalized * Random.Range(MinDistance.Value, MaxDistance.Value) + (Vector2)this.transform.position;
					if (!Physics2D.OverlapCircle((Vector2)target, shape.radius, mask) && RoomEdge.OverlapPoint((Vector2)target))
					{
						find = true;
					}
					maxTryCount--;
				} while (find == false && maxTryCount >= 0);

				if (find)
				{
					Owner.GetComponentInParent<RoomMB>().SpawnMonster(
						 MonsterPrefab.Value,
						 target,
						 true,
						 IgnorLoot);

					CurrentSpawned++;
				}
				yield return new WaitForSeconds(SpawnTime.Value);
			} while (CurrentSpawned < SpawnNumber.Value);
			// Reset so a later start counts from zero.
			CurrentSpawned = 0;
			status = TaskStatus.Success;
		}
	}
}
