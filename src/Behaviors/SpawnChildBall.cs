/*
 * Spawner that extends SpawnMonster. After the base spawn, it adds the new monster to a shared
 * list and writes the mother, spawn direction and speed into the child's behavior tree variables.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;

namespace NEON.Behaviors
{
	[TaskCategory("NEON/Spawn")]
	public class SpawnChildBall : SpawnMonster
	{
		public SharedGameObjectList ChildBallList;



		public override MonsterActor DoSpawn()
		{
			MonsterActor mon = base.DoSpawn();


			ChildBallList.Value.Add(mon.gameObject);

			BehaviorTree tree = mon.GetComponent<BehaviorTree>();
			tree.SetVariable("MotherBall", (SharedGameObject)Owner.gameObject);

			// The direction is read after base.DoSpawn, so with RandomDirection on, the child gets
			// the randomized value.
			tree.SetVariable("Fly_Dre", SpawnDirection);
			tree.SetVariable("Fly_Speed", SpawnSpeed);
			return mon;
		}

		public override TaskStatus OnUpdate()
		{
			return status;

		}
	}
}
