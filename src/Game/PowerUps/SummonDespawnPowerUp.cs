/*
 * Bullet power-up that spawns m_Prefab at a despawning bullet's position when its luck roll
 * passes, destroying it after DestroyTime if that is positive.
 */
using UnityEngine;

namespace NEON.Game.PowerUps
{
	[CreateAssetMenu(menuName = "Talrilix/PowerUp/子弹/生成物品")]
	public class SummonDespawnPowerUp : BulletPowerUp, IDespawnPowerUp
	{
		public GameObject m_Prefab;
		public float DestroyTime;

		public bool BeforeDespawn(Component b, Vector2 pos, Vector2 vel)
		{
			if (!IsLuck())
				return false;
			if (!m_Prefab)
				return false;
			var Instance = Instantiate(m_Prefab);
			Instance.transform.position = pos;
			// With DestroyTime at zero or below, the spawned object stays in place indefinitely.
			if (DestroyTime > 0.0f)
				Object.Destroy(Instance, DestroyTime);
			// Every path through this method returns false.
			return false;
		}
	}
}
