using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;

namespace NEON.Behaviors
{
	public class isFacingSameWay : Conditional
	{
		public SharedVector3 Vector;
		[BehaviorDesigner.Runtime.Tasks.Tooltip("0 代表180°内， 1代表100%准确， -1代表360°内")]
		public SharedFloat DotThreshold = 0.0f;

		public override TaskStatus OnUpdate()
		{
			// Facing comes from the transform's rotation, and only x and y of Vector are used.
			// Vector is not normalised, so (2, 0) along right gives 2.
			var val = Vector2.Dot(transform.right, Vector.Value);
			if (val < DotThreshold.Value)
			{
				return TaskStatus.Failure;
			}
			return TaskStatus.Success;
		}
	}
}
