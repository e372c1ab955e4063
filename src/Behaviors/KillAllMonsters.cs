/*
 * Action that, when started, calls SlaughterMonsters on the RoomMB found on the owner or its
 * nearest ancestor.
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
	public class KillAllMonsters : BehaviorDesigner.Runtime.Tasks.Action
	{
		public override void OnStart()
		{
			var room = Owner.GetComponentInParent<RoomMB>();
			room.SlaughterMonsters();
		}
	}
} // namespace Behaviors
#pragma warning restore 1591
