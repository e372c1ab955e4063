/*
 * An interactable portal that opens the map. The first time its prompt data is requested, it also
 * plays its activation and hands over a mana core. GetInteractionData does that one-time work,
 * Interact only opens the map, and OnEnable rebuilds the prompt data and restores the open
 * animation.
 */
using Cinemachine;
using NEON.Framework;
using NEON.Game.GameModes;
using NEON.Game.Managers;
using NEON.UI;
using UnityEngine;
using I2.Loc;
using FMODUnity;

namespace NEON.Game
{
    [RequireComponent(typeof(Collider2D))]
    [SelectionBase]
    public class Portal : MonoBehaviour, IInteractable
	{
		protected bool activated;
		public bool isHaveMana = true;
		public GameObject CoreMana;
		public Sprite ManaCoreSprite;
		private PlayerStateInt PlayerSaveManaCore = "SaveManaCore";

		public Vector2 promptOffset = new Vector2(0, 1);
		public LocalizedString promptMessage = "打开地图";

		public string CoreManaSoundEffect = "event:/SFX/Item/Sfx_item_get";
		private InteractionData data;

		private EventHub eventhub 
        {
            get => Global.GetService<EventHub>();
        }

		private PlayerActor player 
        {
            get => ((BattleMode)Global.GameMode).Player;
        }

        void OnEnable()
		{
			// When an already activated portal is enabled again, IsOpen is set directly instead of
			// replaying the Activated trigger.
			if (activated)
                GetComponent<Animator>().SetBool("IsOpen", true);
            data = new InteractionData
            {
                isDialogue = false,
                Offset = promptOffset,
                showButton = true,
                prompt = promptMessage
            };
		}

		private void Start()
		{
			gameObject.layer = LayerMask.NameToLayer("Interactable");
		}

		public void Interact(Actor actor)
		{
			Global.GetService<EventHub>().OnToggleMap(true);
		}

		public InteractionData GetInteractionData()
		{
			if (!activated)
			{
				activated = true;
                GetComponent<Animator>().SetTrigger("Activated");
				eventhub.OnPortalActivated?.Invoke();
			}
			Hearts playerHearts = player.GetComponent<Hearts>();
			if (isHaveMana)
			{
                // The core is handed over when the player can take mana, or when the saved
                // mana-core value is zero or less. In the second case, if the player cannot take
                // mana, the core is used up without adding any.
                if (playerHearts.CanPickupManas()||PlayerSaveManaCore<=0)
                {
                    PlayerGetCoreMana();
                }
            }

            return data;
		}

        public bool CanInteract() => true;

        public bool ManualInteraction() => true;

		[Sirenix.OdinInspector.Button]
		public void PlayerGetCoreMana()
		{

            // isHaveMana is cleared first, so the core is granted at most once per portal, whether
            // the call comes from GetInteractionData or from the inspector button.
            isHaveMana = false;
            Hearts playerHearts = player.GetComponent<Hearts>();
            if (playerHearts.CanPickupManas())
            {
                playerHearts.AddMana(1);
            }

			
			if (CoreMana != null)
			{
				if (CoreManaSoundEffect != "")
				{
					RuntimeManager.PlayOneShot(CoreManaSoundEffect);
				}
				else
				{
					RuntimeManager.PlayOneShot("event:/SFX/Item/Sfx_item_get");
				}
				CoreMana.SetActive(false);
			}
			else
				Debug.LogWarning("Portal中的CoreMana没有配置!");

			// The room's icon cache and its map entry are refreshed after the core is taken.
			RoomMB parentRoom = GetComponentInParent<RoomMB>();
			parentRoom.RefreshIconCache();
			MapManager.Instance.RefreshRoom(parentRoom);
		}

	}
}
