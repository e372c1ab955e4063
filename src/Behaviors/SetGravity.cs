/*
 * Action that sets the Mover's HasGravity from a shared bool when started. The Mover is cached in
 * OnAwake; without one the task fails, otherwise it succeeds, and OnUpdate reports that outcome.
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
	public class SetGravity : BehaviorDesigner.Runtime.Tasks.Action
	{
		protected Mover Mover;
		protected TaskStatus status = TaskStatus.Running;
		public BehaviorDesigner.Runtime.SharedBool Value;

		public override void OnAwake()
		{
			base.OnAwake();
			Mover = transform.GetComponent<Mover>();
		}

		public override void OnStart()
		{
			if (Mover == null)
			{
				status = TaskStatus.Failure;
				return;
			}

			Mover.HasGravity= Value.Value;
			status = TaskStatus.Success;
		}

		public override TaskStatus OnUpdate()
		{
			return status;
		}
	}
} // namespace Behaviors
#pragma warning restore 1591
