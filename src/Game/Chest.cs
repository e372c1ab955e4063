/*
 * Interact marks the chest opened, plays the "_open" trigger if an Animator is present, and has
 * LootManager spawn from the chest loot list at the chest's position, under the chest's parent,
 * pushed by LootForce. From then on CanInteract is false.
 */
using NEON.Framework;
using NEON.Game.LootSystem;
using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// A loot chest: opened once by the player, it throws up an item from the chest loot list.
    /// </summary>
    public class Chest : MonoBehaviour, IInteractable
    {
        public Vector2 promptOffset = new Vector2(0, 1.5f);
        public Vector2 LootForce = new Vector2(0, 300);

        private bool opened;

        private void Start()
        {
            // Placed on the Interactable layer at Start, whatever layer the object had before.
            gameObject.layer = LayerMask.NameToLayer("Interactable");
        }

        public void Interact(Actor actor)
        {
            // Set first, so CanInteract turns false even if the loot spawn throws.
            opened = true;
            if (TryGetComponent(out Animator anim))
                anim.SetTrigger("_open");
            var loot = Global.GetService<LootManager>();
            loot.SpawnLoot(loot.Specs.ChestLoot, transform.position, 0, transform.parent, LootForce);
        }

        public InteractionData GetInteractionData()
        {
            // The prompt text is empty; only the offset places the prompt relative to the chest.
            return new InteractionData { prompt = "", Offset = promptOffset };
        }

        public bool CanInteract()
        {
            return !opened;
        }

        public bool ManualInteraction()
        {
            return true;
        }
    }
}
