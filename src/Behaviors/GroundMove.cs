/*
 * Action that walks the actor horizontally, direction from GoRight, until it reaches a wall or
 * ledge. Each physics tick it probes ahead for a wall and below the next step for floor; a wall or
 * a missing floor gives Success, being airborne gives Failure, otherwise the mover gets a
 * horizontal desired velocity of MovementSpeed.
 */
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Framework;
using UnityEngine;


#pragma warning disable 1591

namespace NEON.Behaviors
{
	public class GroundMove : WalkAction
	{
		public BehaviorDesigner.Runtime.SharedBool GoRight;
		public LayerMask CheckLayers;

        public override void OnAwake()
        {
			base.OnAwake();
			// An empty mask falls back to the Ground and Platform layers.
			if( CheckLayers == 0)
            {
				CheckLayers = LayerMask.GetMask("Ground", "Platform");
			}
		}

		public override void OnFixedUpdate()
		{
			MovementUpdate();
		}

		protected override void MovementUpdate()
		{
			var raycastOrigin = (Vector2)transform.position + (shape != null ? shape.offset : Vector2.zero);
			if (shape != null)
			{
				RaycastHit2D raycast;
				// Wall-probe length scales with the collider: 1.2 × radius for a circle, 0.9 ×
				// width for a box (width 2 gives 1.8), 0.6 × height for a capsule.
				if (shape is CircleCollider2D)
				{
					raycast = Physics2D.Raycast(raycastOrigin, GoRight.Value ? Vector2.right : Vector2.left, (shape as CircleCollider2D).radius * 1.2f, CheckLayers);
				}
				else if (shape is BoxCollider2D)
				{
					raycast = Physics2D.Raycast(raycastOrigin, GoRight.Value ? Vector2.right : Vector2.left, (shape as BoxCollider2D).size.x/2 * 1.8f, CheckLayers);
				}
				else if (shape is CapsuleCollider2D)
				{
					raycast = Physics2D.Raycast(raycastOrigin, GoRight.Value ? Vector2.right : Vector2.left, (shape as CapsuleCollider2D).size.y / 2 * 1.2f, CheckLayers);
				}
				else
				{
					status = TaskStatus.Failure;
					return;
				}
				if (raycast.collider != null)
				{
					status = TaskStatus.Success;
					return;
				}
			}
			
			// Floor is probed 3 units down from one unit ahead of the rays' origin; no hit means a
			// drop ahead.
			var raycastVertical= Physics2D.Raycast(raycastOrigin + (GoRight.Value ? Vector2.right : Vector2.left),Vector2.down, 3f, CheckLayers);
			if (raycastVertical.collider == null)
			{
				status = TaskStatus.Success;
				return;
			}

			if (monsterActor.isOnAir)
			{
				status = TaskStatus.Failure;
				return;
			}
			mover.SetDesiredVel(new Vector2(GoRight.Value ? MovementSpeed.Value : -MovementSpeed.Value, 0f));
		}
	}
} // namespace Behaviors
#pragma warning restore 1591
