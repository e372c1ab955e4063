/*
 * Action that, when started, passes the inspector's isHead value, true by default, to SetHeadSign
 * on this object's SnakeNodeActor and records Success.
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
	public class SetSnakeHedSign : BehaviorDesigner.Runtime.Tasks.Action
	{
		public bool isHead = true;

		protected SnakeNodeActor SnakeNode;
		protected TaskStatus status;

		public override void OnAwake()
		{
			SnakeNode = transform.GetComponent<SnakeNodeActor>();
		}

		public override void OnStart()
		{
			base.OnStart();
			SnakeNode.SetHeadSign(isHead);
			status = TaskStatus.Success;
		}
	}
} // namespace Behaviors
#pragma warning restore 1591
