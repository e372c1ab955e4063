/*
 * Action that overwrites selected components of a shared Vector3 with shared float values, keeps
 * the others, and succeeds in the same tick.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace NEON.Behaviors
{
	[TaskCategory("NEON/Variable")]
	public class SetVectorComponent : Action
	{
		public SharedVector3 vector;

		public bool setX;

		public bool setY;

		public bool setZ;

		public SharedFloat xValue;

		public SharedFloat yValue;

		public SharedFloat zValue;

		public override TaskStatus OnUpdate()
		{
			// Fails when the variable is unbound or dynamic, so no component is written.
			if (vector.IsNone || vector.IsDynamic)
			{
				return TaskStatus.Failure;
			}

			// Each flag rebuilds the vector from its current value, so writes combine; e.g. setX
			// and setZ with 1 and 3 turn (5,6,7) into (1,6,3).
			if (setX)
			{
				vector.Value = new Vector3(xValue.Value, vector.Value.y, vector.Value.z);
			}
			if (setY)
			{
				vector.Value = new Vector3(vector.Value.x, yValue.Value, vector.Value.z);
			}
			if (setZ)
			{
				vector.Value = new Vector3(vector.Value.x, vector.Value.y, zValue.Value);
			}
			return TaskStatus.Success;
		}
	}
}
