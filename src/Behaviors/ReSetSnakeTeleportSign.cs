/*
 * Action that, when started, sets TeleportSign to false on the SnakeNodeActor cached from this
 * object in OnAwake, recording Success.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Framework;
using UnityEngine;


#pragma warning disable 1591

namespace NEON.Behaviors
{
	public class ReSetSnakeTeleportSign : BehaviorDesigner.Runtime.Tasks.Action
	{
		protected SnakeNodeActor SnakeNode;
		protected TaskStatus status;

		public override void OnAwake()
		{
			SnakeNode = transform.GetComponent<SnakeNodeActor>();
		}

		public override void OnStart()
		{
			base.OnStart();
			SnakeNode.TeleportSign = false;
			status = TaskStatus.Success;
		}
	}
} // namespace Behaviors
#pragma warning restore 1591
