/*
 * Action that computes the offset from the owner to Object once, in OnStart, and stores it in
 * StoreValue. Later updates only repeat the cached result.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;

namespace NEON.Behaviors
{
	public class GetVectorToObject : Action
	{
		public SharedGameObject Object;
		public SharedVector3 StoreValue;
		public bool RestrictedToLeftRight = false;
		public bool FlipWhenFacingLeft = true; // 启用时，actor会往反方向跑，不启用时action会永远指向右
		public bool RevertDirection = false;

		private TaskStatus status;

		protected NPActor monster => Owner.GetComponent<NPActor>();

		public override void OnStart()
		{
			// A missing target fails without writing StoreValue.
			if (Object.Value == null)
			{
				status = TaskStatus.Failure;
				return;
			}
			
			var dir = (Object.Value.transform.position - transform.position);
			// Negating x while facing left expresses the offset relative to facing. An object 3
			// units to the right of a left-facing owner gives x = -3.
			if (FlipWhenFacingLeft)
			{
				if (!monster.isFacingRight)
				{
					dir.x = -dir.x;
				}
			}

			if (RestrictedToLeftRight)
			{
				dir.y = 0;
			}

			// Applied last, so it negates the already flipped and flattened vector.
			if (RevertDirection)
			{
				dir = -dir;
			}

			StoreValue.SetValue(dir);
			status = TaskStatus.Success;
		}

		public override TaskStatus OnUpdate()
		{
			return status;
		}
	}
}
