using System.Collections;
using NEON.Framework.GamePlay;
using NEON.Game.Launchers;
using UnityEngine;

namespace NEON.Game
{
    public class Gun : MonoBehaviour
    {
        public Transform FirepointBone;
        public Vector2 Direction;
        public Dict<SkinParts, SpriteRenderer> WeaponSprites = new Dict<SkinParts, SpriteRenderer>();

        public Tag CurrentBomb => throw new System.NotImplementedException("area F");

        protected virtual IEnumerator Start()
        {
            throw new System.NotImplementedException("area F");
        }

        protected virtual IEnumerator shootingInterval()
        {
            throw new System.NotImplementedException("area F");
        }

        public void Fire()
        {
            throw new System.NotImplementedException("area F");
        }

        public void StopFire()
        {
            throw new System.NotImplementedException("area F");
        }

        public void OnLauncherBeginFire(Launcher launcher)
        {
            throw new System.NotImplementedException("area F");
        }

        public Tag GetSelectedBombTag()
        {
            throw new System.NotImplementedException("area F");
        }

        public void SelectNextBombTag()
        {
            throw new System.NotImplementedException("area F");
        }
    }
}
