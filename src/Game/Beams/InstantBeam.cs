/*
 * A hitscan beam. When enabled, it casts a 2D line along the object's right axis for range units.
 * It damages and pushes the first Hitbox it hits, spawns an impact effect for the surface
 * material, draws a two-point line and destroys itself after 0.1 seconds.
 */
using System.Collections;
using NEON.Game.Managers;
using UnityEngine;
using NEON.Framework;
namespace NEON.Game.Beams
{
    public class InstantBeam : Beam{
        protected override void Awake(){
            base.Awake();
            // The two nodes are the beam's start and end.
            lineNodes = new Vector3[2];
        }
        protected virtual void OnEnable(){
            line.useWorldSpace = true;
            lineNodes[0] = transform.position;
            // Example: with range 10, at the origin, facing right, the end point is (10, 0, 0).
            var end = transform.right * range + transform.position;
            var hitenemy = Physics2D.Linecast(transform.position, end,HitLayer);

            if(hitenemy.collider != null){
                lineNodes[1] = hitenemy.point;
                if(hitenemy.collider.TryGetComponent(out Hitbox hb)){
                    // The push follows the hit normal scaled by push. The last value is Damage
                    // scaled by ElementHeatPercent, for example 20 × 0.25 = 5.
                    dinfo.SetDamagingInstantValues(hitenemy.point,hitenemy.normal * push, Damage,Damage * ElementHeatPercent);
                    hb.TakeDamage(dinfo);
                }
                // The rigidbody's shared material is used before the collider's own material, so
                // compound bodies use one material for their effect.
                if(hitenemy.collider.attachedRigidbody){
                    Global.GetService<MaterialEffectsManager>().SpawnEffect(hitenemy.collider.attachedRigidbody.sharedMaterial,hitenemy.point,hitenemy.normal,0);
                }else{
                    Global.GetService<MaterialEffectsManager>().SpawnEffect(hitenemy.collider.sharedMaterial,hitenemy.point,hitenemy.normal,0);
                }

            }else{
                // When nothing is hit, the line is drawn to the full range.
                lineNodes[1] = end;
            }
            line.SetPositions(lineNodes);
            line.positionCount = lineNodes.Length;
            line.widthMultiplier = Width;
            StartCoroutine(EndEffects());
        }
        IEnumerator EndEffects(){
            yield return new WaitForSeconds(0.1f);
            SpawnDisappearFx();

            Destroy(gameObject);
        }
    }
}
