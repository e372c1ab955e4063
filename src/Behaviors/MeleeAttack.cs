/*
 * AttackAction subclass whose Attack override does nothing for any index.
 */
using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

using NEON.Game;


#pragma warning disable 1591

namespace NEON.Behaviors
{
	public class MeleeAttack : AttackAction
	{
		protected override void Attack(int i = 0)
		{
		}
	}
} // namespace Behaviors
#pragma warning restore 1591
