/*
 * Sets a launcher's shot count from a curve sampled at the bullet count.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Talrilix/Configs/LauncherController/Curve")]
public class LauncherControllerCurve : LauncherController
{
	public AnimationCurve Curve;

	public override void UpdateBulletNumber(NEON.Game.Launchers.BulletLauncher launcher, int bulletNum)
	{
		// The result rounds up, so a sample of 2.3 gives 3 shots.
		launcher.NumberOfShots = Mathf.CeilToInt(Curve.Evaluate(bulletNum));
	}
}
