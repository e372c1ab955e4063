using NEON.Game.PowerUps;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NEON.UI
{
    /// <summary>
    /// Banner slot that shows a picked-up item: its picture and name, and the slot's animation.
    /// </summary>
    public class PickedUpItem : MonoBehaviour
    {
        public Image Icon;
        public TMP_Text Name;

        public void TriggerPickedUpAnimation(PowerUp powerUp)
        {
            gameObject.SetActive(true);
            if (Icon)
                Icon.sprite = powerUp.Icon;
            if (Name)
                Name.text = powerUp.Name;
            if (TryGetComponent(out Animator anim))
                anim.SetTrigger("_pickedUp");
        }
    }
}
