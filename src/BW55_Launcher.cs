/*
 * Picks a random bullet prefab and tag for shots fired through another launcher, and declares an
 * overridable bullet-count hook. RandomBulletLauncher sets itself as the delegate launcher's
 * temporary factory, then passes the attack to that launcher.
 */
using System;
using System.Collections.Generic;
using NEON.Framework.GamePlay;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Game.Launchers;
using Sirenix.OdinInspector;
using UnityEngine;

public class LauncherController : ScriptableObject
{
    /// <summary>
    /// Does nothing here. Subclasses override it to change a launcher based on a bullet count.
    /// </summary>
    public virtual void UpdateBulletNumber(BulletLauncher launcher,int bulletNum)
	{
	}
}

public class RandomBulletLauncher : BulletLauncher, IBulletFactory
{
	[Serializable]
	public class BulletConfig 
	{
		[PooledPrefabID]
		public int BulletID;
		public Tag BulletTag;
	}

	[TabGroup("RandomBullet")]
	public List<BulletConfig> BulletIDs;

	[TabGroup("RandomBullet")] 
	public BulletLauncher Launcher;

	BulletConfig _selected;
	public Bullet GetBullet(BulletLauncher launcher)
	{
		// Each call draws a fresh entry. Damage and size come from this launcher, not from the
		// launcher argument, which goes unused.
		_selected = BulletIDs.RandomElement();
		return GetBullet(null, _selected.BulletID, _selected.BulletTag, Damage, BulletSize);
	}

	public Tag GetBulletTag(out bool modifyBulletTag)
	{
		modifyBulletTag = false;
		return null;
	}

	public override void Attack(Vector2 dir, float offset=0)
	{
		Launcher.TemporalFactory = this;
		Launcher.Attack(dir, offset);
	}
}
