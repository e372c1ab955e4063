/*
 * When the event fires, triggers a bullet power-up's pre-despawn effect at this object's position
 * plus an offset.
 */
using System;
using NEON.Game.PowerUps;
using Sirenix.OdinInspector;
using UnityEngine;

public class EventHandlerDespawnPowerUp : EventHandler
{
    [InfoBox("只支持子弹爆炸之后的效果的 powerup", InfoMessageType.Info)]
    public BulletPowerUp DespawnPowerUp = null;
    
    //爆炸产生的偏移
    public Vector3 DespawnOffset;

    
    //爆炸方向
    public Vector2 Direcon;

    public override void OnActivated()
    {
        // A null power-up, or one that lacks the despawn interface, fails this test, so nothing
        // happens.
        if (DespawnPowerUp is IDespawnPowerUp)
        {
            (DespawnPowerUp as IDespawnPowerUp).BeforeDespawn(null, transform.position+DespawnOffset , Direcon);
        }
    }
}
