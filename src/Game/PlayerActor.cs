using System;
using System.Collections;
using System.Collections.Generic;
using NEON.Game.PowerUps;
using UnityEngine;

namespace NEON.Game
{
    public class PlayerActor : Actor
    {
        [Serializable]
        public class InputState
        {
            public bool downJump;
        }

        public InputState input = new InputState();
        public Rigidbody2D rb;
        public bool jumping;
        public float Movement;
        public bool LockDirectionWhileShooting;
        public float SpeedDownWhenBlackHoleAttractive;
        public bool isBlackHoleAttractive;

        public LinkedList<FollowingMinionActor> FollowingMinions = new LinkedList<FollowingMinionActor>();

        public SpriteSetRenderer MaskSpriteSet;
        public SpriteSetRenderer GoggleSpriteSet;
        public SpriteSetRenderer HatHairHelmetSpriteSet;
        public SpriteSetRenderer BeardSpriteSet;
        public SpriteSetRenderer HornSpriteSet;
        public SpriteSetRenderer CrownSpriteSet;
        public SpriteSetRenderer BagHelmetSpriteSet;
        public GameObject HeadAuraPart;
        public GameObject BodyAuraPart;
        public GameObject BagPrefabSet;
        public GameObject HeadAuraSet;
        public GameObject BodyAuraSet;

        public RoomMB CurrentRoom => throw new NotImplementedException("area B");

        public bool IsEnterRoom => throw new NotImplementedException("area B");

        public ActorPosture Posture => throw new NotImplementedException("area B");

        public Gun Gun => throw new NotImplementedException("area F");

        public static bool isPlayerBlockMelee(DamageInfo damageInfo)
        {
            throw new NotImplementedException("area C");
        }

        public static bool isPlayerBlockDamage()
        {
            throw new NotImplementedException("area C");
        }

        public static bool isPlayerBlockBullet(Bullet bullet)
        {
            throw new NotImplementedException("area F");
        }

        public void AddMinion(FollowingMinionActor minion)
        {
            throw new NotImplementedException("area B");
        }

        public void RemoveMinion(FollowingMinionActor minion, bool flag)
        {
            throw new NotImplementedException("area B");
        }

        public void ChangePosture(ActorPosture posture)
        {
            throw new NotImplementedException("area B");
        }

        public void HoldPickup(Pickup pickup)
        {
            throw new NotImplementedException("area B");
        }

        public void LoadClip(SpecialClip clip)
        {
            throw new NotImplementedException("area H");
        }

        public IEnumerator DoOnHit(Component instigator)
        {
            throw new NotImplementedException("area B");
        }
    }
}
