using System;
using System.Collections;
using System.Collections.Generic;
using NEON.Framework;
using NEON.Game.Managers;
using NEON.Game.PowerUps;
using Rewired;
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

        /// <summary>
        /// Speed of the knock-back from a hit: x away from the instigator, y up.
        /// </summary>
        public Vector2 HitPushback = new Vector2(6, 6);

        /// <summary>
        /// Height above the player at which a held pickup is carried.
        /// </summary>
        public float HoldHeight = 1.5f;

        /// <summary>
        /// The room of the last OnPlayerEntersRoom; IsEnterRoom turns false when the player exits
        /// it.
        /// </summary>
        public RoomMB CurrentRoom { get; private set; }

        public bool IsEnterRoom { get; private set; }

        public ActorPosture Posture { get; private set; }

        public Gun Gun => gun ? gun : gun = GetComponentInChildren<Gun>();

        private Gun gun;
        private EventHub hub;
        private Pickup heldPickup;
        private bool shooting;
        private bool shootHeld;
        private Vector2 aimed;

        /// <summary>
        /// Set by a skill while it wards off melee hits (isBlockingMelee) or every hit
        /// (isBlockingDamage).
        /// </summary>
        public bool isBlockingMelee;
        public bool isBlockingDamage;

        private static PlayerActor Current =>
            Global.GameMode is GameModes.BattleMode mode ? mode.Player : null;

        public static bool isPlayerBlockMelee(DamageInfo damageInfo)
        {
            var player = Current;
            return player && player.isBlockingMelee && damageInfo.damageType == DamageType.Melee;
        }

        public static bool isPlayerBlockDamage()
        {
            var player = Current;
            return player && player.isBlockingDamage;
        }

        /// <summary>
        /// A bullet is warded off like any other hit.
        /// </summary>
        public static bool isPlayerBlockBullet(Bullet bullet)
        {
            return isPlayerBlockDamage();
        }

        public void AddMinion(FollowingMinionActor minion)
        {
            if (!FollowingMinions.Contains(minion))
            {
                FollowingMinions.AddLast(minion);
            }
        }

        /// <summary>
        /// stopFollowing also turns the minion's following off.
        /// </summary>
        public void RemoveMinion(FollowingMinionActor minion, bool stopFollowing)
        {
            FollowingMinions.Remove(minion);
            if (stopFollowing)
            {
                minion.SetFollow(false);
            }
        }

        public void ChangePosture(ActorPosture posture)
        {
            Posture = posture;
        }

        /// <summary>
        /// Carries the pickup above the head until the Interact action takes it.
        /// </summary>
        public void HoldPickup(Pickup pickup)
        {
            heldPickup = pickup;
            pickup.transform.position = transform.position + Vector3.up * HoldHeight;
        }

        /// <summary>
        /// The clip goes into the gun, whose own launchers it stands in for while it has rounds.
        /// </summary>
        public void LoadClip(SpecialClip clip)
        {
            clip.transform.SetParent(Gun.transform, false);
            clip.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Knocks the player back, away from the instigator (without one, against its facing).
        /// </summary>
        public IEnumerator DoOnHit(Component instigator)
        {
            var away = instigator ? transform.position.x - instigator.transform.position.x : 0;
            var side = away > 0 || away == 0 && !isFacingRight ? 1 : -1;
            jumping = false;
            rb.velocity = new Vector2(side * HitPushback.x, HitPushback.y);
            yield break;
        }

        private void Awake()
        {
            if (!rb)
            {
                rb = GetComponent<Rigidbody2D>();
            }

            hub = Global.GetService<EventHub>();
            hub.OnPlayerEntersRoom += EnterRoom;
            hub.OnPlayerExitsRoom += ExitRoom;
        }

        private void Start()
        {
            var player = ReInput.players.GetPlayer(0);
            player.AddInputEventDelegate(OnInteract, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Interact");
            player.AddInputEventDelegate(OnShoot, UpdateLoopType.Update, InputActionEventType.ButtonPressed, "Shoot");
        }

        private void OnDestroy()
        {
            var player = ReInput.players.GetPlayer(0);
            player.RemoveInputEventDelegate(OnInteract);
            player.RemoveInputEventDelegate(OnShoot);
            if (hub)
            {
                hub.OnPlayerEntersRoom -= EnterRoom;
                hub.OnPlayerExitsRoom -= ExitRoom;
            }
        }

        private void EnterRoom(RoomMB room)
        {
            CurrentRoom = room;
            IsEnterRoom = true;
        }

        private void ExitRoom(RoomMB room)
        {
            if (room == CurrentRoom)
            {
                IsEnterRoom = false;
            }
        }

        private static bool InputEnabled => Global.GetService<PlayerInputManager>().enabled;

        private static NEONPlayerState State => Global.GetPlayerState<NEONPlayerState>();

        /// <summary>
        /// Held pickups are taken first; otherwise the overlapped interactable is used if it can be.
        /// </summary>
        private void OnInteract(InputActionEventData data)
        {
            if (!InputEnabled)
            {
                return;
            }

            if (Posture == ActorPosture.Holding && heldPickup)
            {
                var pickup = heldPickup;
                heldPickup = null;
                ChangePosture(ActorPosture.Normal);
                pickup.powerUp.PickItUp(pickup, this);
                Destroy(pickup.gameObject);
                return;
            }

            var interactable = LiveInteractable();
            if (interactable != null && interactable.CanInteract())
            {
                interactable.Interact(this);
            }
        }

        /// <summary>
        /// Called on every frame the action is held: the first frame starts the gun, and Update
        /// stops it on the first frame without the action.
        /// </summary>
        private void OnShoot(InputActionEventData data)
        {
            if (!InputEnabled)
            {
                return;
            }

            shootHeld = true;
            var aim = isFacingRight ? Vector2.right : Vector2.left;
            var gun = Gun;
            if (gun)
            {
                // The launchers mirror what they fire by the player's scale, so the gun aims
                // forward in the player's own frame.
                gun.Direction = Vector2.right;
            }

            if (!shooting || aim != aimed)
            {
                aimed = aim;
                hub.OnPlayerAiming?.Invoke(aim);
            }

            if (!shooting)
            {
                shooting = true;
                hub.OnPlayerShooting?.Invoke();
                if (gun)
                {
                    gun.Fire();
                }
            }
        }

        private void Update()
        {
            if (shooting && !shootHeld)
            {
                shooting = false;
                hub.OnPlayerStopShooting?.Invoke();
                var gun = Gun;
                if (gun)
                {
                    gun.StopFire();
                }
            }

            shootHeld = false;
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (!other || (LayerMask.GetMask("Interactable", "PhysicsProps") & 1 << other.gameObject.layer) == 0 ||
                !other.TryGetComponent(out IInteractable interactable))
            {
                return;
            }

            if (!interactable.ManualInteraction())
            {
                if (interactable.CanInteract())
                {
                    interactable.Interact(this);
                }
            }
            else if (LiveInteractable() == null)
            {
                State.CurrentOverlappingInteractable = interactable;
                State.OnInteractable?.Invoke(interactable);
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            OnTriggerStay2D(other);
        }

        /// <summary>
        /// Leaving the offered interactable, or its removal, clears it.
        /// </summary>
        private void OnTriggerExit2D(Collider2D other)
        {
            if (LiveInteractable() is Component current && other && current.gameObject == other.gameObject)
            {
                State.CurrentOverlappingInteractable = null;
            }
        }

        /// <summary>
        /// The interactable offered now; one destroyed meanwhile is cleared.
        /// </summary>
        private IInteractable LiveInteractable()
        {
            if (State.CurrentOverlappingInteractable is UnityEngine.Object o && !o)
            {
                State.CurrentOverlappingInteractable = null;
            }

            return State.CurrentOverlappingInteractable;
        }
    }
}
