/*
 * Action for a snake's head node that copies its shared SnakeHeadDir into the "2dDer" variable of
 * every following node's behavior tree. OnStart fails on a non-head node; otherwise SetBodyNodeDir
 * follows NextNode links recursively and sets Success on reaching the last node.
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
	public class SetSnakeBodyDir : BehaviorDesigner.Runtime.Tasks.Action
	{
		public BehaviorDesigner.Runtime.SharedVector2 SnakeHeadDir;

		protected SnakeNodeActor SnakeNode;
		protected TaskStatus status;

		public override void OnAwake()
		{
			SnakeNode = transform.GetComponent<SnakeNodeActor>();
		}

		public override TaskStatus OnUpdate()
		{
			return status;
		}
		public override void OnStart()
		{
			if (!SnakeNode.isHeadNode())
			{
				status = TaskStatus.Failure;
				return;
			}
			SetBodyNodeDir(SnakeNode);
		}

		private void SetBodyNodeDir(SnakeNodeActor Node)
		{
			// A head with no NextNode succeeds at once without writing anything.
			if (Node.NextNode != null)
			{
				var bt = Node.NextNode.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>();
				bt.GetVariable("2dDer").SetValue(SnakeHeadDir.GetValue());
				SetBodyNodeDir(Node.NextNode);
			}
			else
			{
				status = TaskStatus.Success;
				return;
			}
		}
	}
} // namespace Behaviors
#pragma warning restore 1591
