/*
 * Action that fires the animator's "_hide" trigger and succeeds after Duration seconds: OnStart
 * resets status to Running and starts the Drill coroutine, which sets Success after the wait for
 * OnUpdate to report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Framework;
using UnityEngine;


#pragma warning disable 1591

namespace NEON.Behaviors
{
	public class Hide : BehaviorDesigner.Runtime.Tasks.Action
	{
		protected Animator anim;


		protected string TriggerKeyHide = "_hide";
		public BehaviorDesigner.Runtime.SharedFloat Duration = 1f;
		protected TaskStatus status = TaskStatus.Running;

		public override void OnAwake()
		{
			base.OnAwake();
			anim = Owner.GetComponentInChildren<Animator>();
		}

		public override void OnStart()
		{
			status = TaskStatus.Running;
			StartCoroutine(Drill());
		}

		IEnumerator Drill()
		{
			anim.SetTrigger(TriggerKeyHide);
			// WaitForSeconds counts scaled time, so a lower time scale lengthens the hide.
			yield return new WaitForSeconds(Duration.Value);

			status = TaskStatus.Success;
		}

        public override TaskStatus OnUpdate()
		{ 
			return status;
		}
	}
} // namespace Behaviors
#pragma warning restore 1591
