using FMODUnity;
using NEON.Framework;
using NEON.Game.GameModes;
using NEON.Game.LootSystem;
using NEON.Game.Managers;
using UnityEngine;

namespace NEON.Game.PowerUps
{
    /// <summary>
    /// An item the player can take. It lies in a room as a Pickup showing its Icon; by default it
    /// is taken on touch, plays the item sound and, unless a subclass says otherwise, its Music.
    /// </summary>
    public class PowerUp : Loot
    {
        public string Name;
        public bool showBanner;
        public bool UseNew;
        public PowerUpBackGroundPrefab BackGroundPrefab;
        public GameObject NewBackGroundPrefab;
        public Vector2 ColliderSize = Vector2.one;
        public Sprite Icon;

        /// <summary>
        /// The music event taking this item starts; empty keeps the music playing.
        /// </summary>
        [EventRef] public string Music = "";

        protected virtual bool ChangeMusic => true;

        protected PlayerActor player => ((BattleMode)Global.GameMode).Player;

        public virtual bool CanInteract()
        {
            return true;
        }

        public virtual bool ManualInteraction()
        {
            return false;
        }

        public virtual void PickItUp(Pickup pickup, Actor actor)
        {
            RuntimeManager.PlayOneShot("event:/SFX/Item/Sfx_item_get", pickup.transform.position);
            if (ChangeMusic && !string.IsNullOrEmpty(Music))
                Global.GetService<NeonMusic>().AttemptToPlay(Music);
        }

        /// <summary>
        /// The item lies again as a pickup thrown up from pos, in the room parent belongs to.
        /// </summary>
        public virtual Pickup RevokePickup(Vector3 pos, Transform parent)
        {
            return Pickup.Create(pos, this, new Vector2(Random.Range(-300f, 300f), 1000), parent.GetComponentInParent<RoomMB>());
        }

        /// <summary>
        /// The item's picture under the pickup.
        /// </summary>
        public virtual GameObject GetPowerUpObject(Pickup pickup)
        {
            var iconObject = new GameObject(Name, typeof(SpriteRenderer));
            iconObject.transform.SetParent(pickup.transform, false);
            iconObject.GetComponent<SpriteRenderer>().sprite = Icon;
            return iconObject;
        }
    }
}
