/*
 * When its pooled lifespan ends, spawns an explosion effect and deals area damage to every
 * faction. It then moves itself under the pool, tells listeners its former parent, and hands off
 * to the base class.
 */
using System;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Game.Managers;
using UnityEngine;
using Random = UnityEngine.Random;

public class TimingBomb : Poolable
{
	[PooledPrefabID] public int ExplosionEffect;

	public TimingBombEvent OnTimeUpEvent = new TimingBombEvent();

	/// <summary>
	/// This is a direct cast, so it throws if the current game mode is not a BattleMode.
	/// </summary>
	protected PoolsManager Pool => ((BattleMode)Global.GameMode).PoolsManager;

	public override void OnLifeSpanEnded()
	{
		Pool.Spawn(ExplosionEffect, transform.position, true);
		var dmg = new DamageInfo { damage = 200, damageOrigin = transform.position, instigator = this, targetFilter = Factions.All };
		var renderer = GetComponentInChildren<Renderer>();
		// The shake is added only when a child renderer is visible to some camera.
		if (renderer && renderer.isVisible)
		{
			ExplosionHelper.AddExplosionWithShake(dmg, 3, 10);
		}
		else
		{
			ExplosionHelper.AddExplosion(dmg, 3, 10);
		}

		Transform oldParent = transform.parent;
		transform.parent = Pool.transform;
		OnTimeUpEvent?.Invoke(this, oldParent);

		base.OnLifeSpanEnded();
	}
}
