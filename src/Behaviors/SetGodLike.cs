/*
 * Action that sets the Killable's isGodLike flag from a shared bool when started. The Killable is
 * cached in OnAwake; without one the task fails, otherwise it succeeds, and OnUpdate reports that
 * outcome.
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
	public class SetGodLike : BehaviorDesigner.Runtime.Tasks.Action
	{
		protected Killable K;
		protected TaskStatus status = TaskStatus.Running;
		public BehaviorDesigner.Runtime.SharedBool Value;

		public override void OnAwake()
		{
			base.OnAwake();
			K = transform.GetComponent<Killable>();
		}

		public override void OnStart()
		{
			if (K == null)
			{
				status = TaskStatus.Failure;
				return;
			}

			K.isGodLike= Value.Value;
			status = TaskStatus.Success;
		}

		public override TaskStatus OnUpdate()
		{
			return status;
		}
	}
} // namespace Behaviors
#pragma warning restore 1591
