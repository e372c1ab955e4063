/*
 * Conditional that latches on the first 2D collision with an object whose layer is in
 * CollisionLayers since the task started, and stores that contact's normal in Direction. OnStart
 * clears the latch, and later collisions are ignored until then.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;
using UnityEngine;

namespace NEON.Behaviors
{
	public class IsCollided : Conditional
	{
		private bool collided;
		public SharedVector3 Direction;
		public LayerMask CollisionLayers = 21;
		/// <summary>
		/// One slot, so GetContacts fills only the first contact point, whose normal is then
		/// stored.
		/// </summary>
		readonly ContactPoint2D[] contacts = new ContactPoint2D[1];

		public override void OnStart()
		{
			collided = false;
		}

		public override void OnCollisionEnter2D(Collision2D collision)
		{
			if (!collided && CollisionLayers.Contains(collision.collider.gameObject.layer))
			{
				collision.GetContacts(contacts);
				Direction.SetValue((Vector3)contacts[0].normal);
				collided = true;
			}
		}

		public override TaskStatus OnUpdate()
		{
			return collided ? TaskStatus.Success : TaskStatus.Failure;
		}
	}
}
