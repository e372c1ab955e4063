/*
 * Action that rotates the shared 2D direction CurDir about Z by RotAngel degrees, with a random
 * sign when RandomLeftRight is set, stores it in the shared Vector3 dir, and always succeeds.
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
	public class RotOnFly : BehaviorDesigner.Runtime.Tasks.Action
	{
		public float RotAngel = 90f;
		public bool RandomLeftRight = true;

		public BehaviorDesigner.Runtime.SharedVector2 CurDir;
		public BehaviorDesigner.Runtime.SharedVector3 dir;

		public override void OnStart()
		{
			var currentDir = CurDir.Value;
			var angleVal = RotAngel;
			if (RandomLeftRight)
			{ 
				angleVal = UnityEngine.Random.Range(0f, 1f) > 0.5f ? RotAngel: - RotAngel;
			}
			// Positive angles turn counter-clockwise: (1,0) by 90 gives (0,1,0).
			var rotVector = Quaternion.AngleAxis(angleVal, Vector3.forward) * currentDir;
			dir.SetValue(rotVector);
		}

		public override TaskStatus OnUpdate()
        {
			return TaskStatus.Success; 
		}
	}
} // namespace Behaviors
#pragma warning restore 1591
