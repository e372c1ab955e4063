/*
 * Sets the start colors of the listed particle systems from one shared color array.
 */
using UnityEngine;


public class FxDeadFlesh : MonoBehaviour
{
    public ParticleSystem[] ParticleSystems;

    public void SetAllColors(Color[] cl)
    {
        int count = 0;
        // Colors are used in order: a two-color system takes two, a single-color system takes one,
        // and other modes take none. For example, [TwoColors, Color] needs three colors.
        foreach (var ps in ParticleSystems)
        {
            var main = ps.main;
            if (ps.main.startColor.mode == ParticleSystemGradientMode.TwoColors)
            {
                main.startColor = new ParticleSystem.MinMaxGradient(cl[count], cl[count + 1]);
                count += 2;
            }else if (ps.main.startColor.mode == ParticleSystemGradientMode.Color)
            {
                main.startColor = cl[count];
                count += 1;
            }
        }
    }
}
