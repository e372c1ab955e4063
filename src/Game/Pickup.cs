/*
 * Turns a PowerUp asset into a physical, interactable world object. Create builds the object with
 * a collider, a rigidbody and this component under a room, and SetupPowerUp attaches the
 * power-up's visual. Start later adds the background, switches the object to the Interactable
 * layer and fetches the bobbing curve that Update plays. Interact then branches on showBanner:
 * banner items go into the player's hands, while other drops apply at once through PickItUp and
 * the object is destroyed.
 */
using NEON.Framework;
using NEON.Game.GameModes;
using NEON.Game.Managers;
using NEON.Game.PowerUps;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

namespace NEON.Game
{
    [RequireComponent(typeof(Collider2D))]
    [SelectionBase]
    public class Pickup : MonoBehaviour, IInteractable
    {
        private AnimationCurve curve;
        /// <summary>
        /// This is a direct cast, so it only works while the active game mode is a BattleMode; any
        /// other mode throws InvalidCastException.
        /// </summary>
        protected PlayerActor player => ((BattleMode)Global.GameMode).Player;
        public bool movement = true;
        private GameObject particleInst;
        private LayerMask playerLayer;
        public PowerUp powerUp;
        private GameObject ringInst;
        /// <summary>
        /// A random phase offset of 0.1 to 0.6 seconds is subtracted from the clock in Update, so
        /// pickups spawned together bob out of step.
        /// </summary>
        private float _interCurve;
        
        /// <summary>
        /// Holds the visual returned by PowerUp.GetPowerUpObject; a non-null value also marks
        /// SetupPowerUp as done.
        /// </summary>
        private GameObject PowerUpObj;

        public void Interact(Actor owner = null)
        {
            NEONPlayerState playerState = Global.PlayerState as NEONPlayerState;
            EventHub eventHub = Global.GetService<EventHub>();

            // A banner item is refused while the player already holds one, and the check comes
            // before any revoke, so a refused pickup leaves the current power-ups in place.
            if (powerUp.showBanner && player.Posture == ActorPosture.Holding)
            {
                return;
            }

            // Gun cores and secondary skills each have a single slot, so the existing one is
            // revoked before the new one is granted, on both the banner path and the drop path.
            if (powerUp is GunCorePowerUp)
            {
                playerState.RevokePowerUp(playerState.GunCore);
            }
            else if(powerUp is SecSkillPowerUp)
            {
                playerState.RevokePowerUp(playerState.SecSkillPU);
            }

            if (powerUp.showBanner)
            {
                playerState.OnAddPowerup?.Invoke(powerUp);
                eventHub.OnItemPickedUp?.Invoke(this);

                player.ChangePosture(ActorPosture.Holding);
                player.HoldPickup(this);

                if (owner == null)
                {
                    owner = player;
                }
                // Parenting the pickup to the owner and turning off rigidbody simulation makes it
                // follow the holder instead of falling under physics.
                transform.parent = owner.transform;
                GetComponent<Rigidbody2D>().simulated = false;
            }
            else
            {
                playerState.OnDropsPickedUp?.Invoke(powerUp);
                if (owner == null)
                {
                    owner = player;
                }
                powerUp.PickItUp(this, owner);

                // The room is looked up before DestroyImmediate, because afterwards this object
                // and its hierarchy are gone; the room's icons and UI are then refreshed without
                // the pickup.
                RoomMB parentRoom = GetComponentInParent<RoomMB>();
                DestroyImmediate(gameObject);
                parentRoom.RefreshIconCache();
                Global.GetService<EventHub>().ForceRoomUIRefresh(parentRoom);
            }
        }

        public InteractionData GetInteractionData() => new InteractionData
        {
            prompt = powerUp ? powerUp.Name.ToString() : "Missing Powerup",
            Offset =Vector2.zero,
            showButton = true

        };

        public bool CanInteract() => powerUp.CanInteract();

        public bool ManualInteraction() => powerUp.ManualInteraction();

        private void Awake()
        {
            playerLayer = LayerMask.NameToLayer("Player");
        }

		private void Start()
		{
			SetupBackground();
            StartCoroutine(BecomeInteractableAfter(0.6f));
            curve = Global.GetDataAsset<MaterialList>("MaterialList").PickupMovement;
            _interCurve = UnityEngine.Random.Range(0.1f, 0.6f);
        }

        /// <summary>
        /// Started once from Start. The object keeps the layer it was created with for the given
        /// number of seconds before it moves to the Interactable layer.
        /// </summary>
        private IEnumerator BecomeInteractableAfter(float Seconds)
        {
            yield return new WaitForSeconds(Seconds);
            gameObject.layer = LayerMask.NameToLayer("Interactable");
        }


        public void ResetPowerUp()
        {
            if (Application.isPlaying) // don't destroy prefabs during play
                return;
            // The child count is read first and GetChild(0) is used on each pass, since detaching
            // a child shifts the rest down. Every child is removed, and then PowerUpObj is cleared
            // so that SetupPowerUp builds the visual again.
            var toDestroy = transform.childCount;
            for (var i = 0; i < toDestroy; i++)
            {
                var latest = transform.GetChild(0);
                latest.parent = null;
                DestroyImmediate(latest.gameObject);
            }

            PowerUpObj = null;
            SetupPowerUp();
        }

        public void SetupBackground()
        {
            // On the legacy path, the colour enum picks one of five prefabs from the MaterialList
            // asset, and any other enum value adds no background.
            if(!powerUp.UseNew)
            {
                MaterialList mightyDataSheet = Global.GetDataAsset<MaterialList>("MaterialList");
                switch (powerUp.BackGroundPrefab)
                {
                    default:
                        break;
                    case PowerUpBackGroundPrefab.Green:
                        Instantiate<GameObject>(mightyDataSheet.GreenPrefab, transform.position, Quaternion.identity, transform);
                        break;
                    case PowerUpBackGroundPrefab.Yellow:
                        Instantiate<GameObject>(mightyDataSheet.YellowPrefab, transform.position, Quaternion.identity, transform);
                        break;
                    case PowerUpBackGroundPrefab.Blue:
                        Instantiate<GameObject>(mightyDataSheet.BluePrefab, transform.position, Quaternion.identity, transform);
                        break;
                    case PowerUpBackGroundPrefab.Pink:
                        Instantiate<GameObject>(mightyDataSheet.PinkPrefab, transform.position, Quaternion.identity, transform);
                        break;
                    case PowerUpBackGroundPrefab.Purple:
                        Instantiate<GameObject>(mightyDataSheet.PurplePrefab, transform.position, Quaternion.identity, transform);
                        break;
                }
            }
            else
            {
                if (powerUp.NewBackGroundPrefab != null)
                    Instantiate<GameObject>(powerUp.NewBackGroundPrefab, transform.position, Quaternion.identity, transform);
            }
        }

        public void SetupPowerUp()
        {
            // This guard makes repeat calls do nothing until ResetPowerUp clears PowerUpObj.
            if (PowerUpObj != null) return;

            PowerUpObj = powerUp.GetPowerUpObject(this);
            GetComponent<Rigidbody2D>().freezeRotation = true;
            GetComponent<BoxCollider2D>().size = powerUp.ColliderSize;
            // Heights under one unit switch the body to continuous collision detection, which
            // sweeps it between physics steps. For example, a size of (0.5, 0.5) gets it, while
            // (1, 1) keeps discrete mode.
            if (powerUp.ColliderSize.y < 1f)
            {
                GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            }
        }
        

        public void DestroySelf(float delay = 0)
        {
            // Deactivating first hides the pickup and stops its Update at once, while Destroy
            // waits for the delay or for the end of the frame.
            gameObject.SetActive(false);
            if (delay > 0)
                Destroy(gameObject, delay);
            else
                Destroy(gameObject);
        }

        public static Pickup Create(Vector3 pos,PowerUp power, RoomMB parent)
        {
            // A missing power-up only logs and returns null, so callers have to check the result.
            if (!power)
            {
                Debug.Log("power is invalid");
                return null;
            }

            FMODUnity.RuntimeManager.PlayOneShot("event:/UI/Item/Item Generate", pos);
            // Adding the components runs Awake immediately, but powerUp is assigned afterwards.
            // This works because only Start reads powerUp, and Start runs later.
            var obj = new GameObject(power.Name, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(Pickup)) { transform = { parent = parent.transform } };
            var (pickup, transform) = obj.GetComponents<Pickup, Transform>();

            pickup.powerUp = power;
            transform.position = pos + Vector3.up;

            pickup.SetupPowerUp();
            
            parent.RefreshIconCache();

            // This runs before Start has added any background prefab.
            obj.transform.GetComponentInChildren<SpriteRenderer>().sortingLayerName = "Front";
            Global.GetService<EventHub>().ForceRoomUIRefresh(parent);

            return pickup;
        }

        public static Pickup Create(Vector3 pos, PowerUp power, Vector2 InitialVel, RoomMB parent)
        {
            Pickup pickup = Pickup.Create(pos, power, parent);
            // InitialVel is applied with AddForce in the default ForceMode2D.Force mode.
            pickup.GetComponent<Rigidbody2D>().AddForce(InitialVel);
            return pickup;
        }

        private void Update()
        {
            if (!movement || !PowerUpObj)
                return;
            
            // The x offset is forced to 0 and the y offset follows the curve. For example, with an
            // offset of 0.3 and a real time of 5.3 seconds, the curve is sampled at 5.0. Real time
            // keeps the bobbing going when timeScale is zero.
            PowerUpObj.transform.localPosition = new Vector2(0, curve.Evaluate(Time.realtimeSinceStartup - _interCurve));
        }
    }
}
