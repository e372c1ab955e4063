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
			// Vector is normalised, so the dot is the cosine of the angle the tooltip speaks of.
			var dot = Vector2.Dot(transform.right, ((Vector2)Vector.Value).normalized);
			if (dot < DotThreshold.Value)
			{
				return TaskStatus.Failure;
			}
			return TaskStatus.Success;
		}
	}
}
