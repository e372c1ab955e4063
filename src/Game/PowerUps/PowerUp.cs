using NEON.Game.LootSystem;
using UnityEngine;

namespace NEON.Game.PowerUps
{
    public class PowerUp : Loot
    {
        public string Name;
        public bool showBanner;
        public bool UseNew;
        public PowerUpBackGroundPrefab BackGroundPrefab;
        public GameObject NewBackGroundPrefab;
        public Vector2 ColliderSize;

        protected virtual bool ChangeMusic => throw new System.NotImplementedException("area H");

        protected PlayerActor player => throw new System.NotImplementedException("area H");

        public virtual bool CanInteract()
        {
            throw new System.NotImplementedException("area H");
        }

        public virtual bool ManualInteraction()
        {
            throw new System.NotImplementedException("area H");
        }

        public virtual void PickItUp(Pickup pickup, Actor actor)
        {
            throw new System.NotImplementedException("area H");
        }

        public virtual Pickup RevokePickup(Vector3 pos, Transform parent)
        {
            throw new System.NotImplementedException("area H");
        }

        public virtual GameObject GetPowerUpObject(Pickup pickup)
        {
            throw new System.NotImplementedException("area H");
        }
    }
}
