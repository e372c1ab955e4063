using System;
using NEON.Game.PowerUps;
using UnityEngine;

namespace NEON.UI
{
    /// <summary>
    /// Banner slot that shows a picked-up item.
    /// </summary>
    public class PickedUpItem : MonoBehaviour
    {
        public void TriggerPickedUpAnimation(PowerUp powerUp)
        {
            throw new NotImplementedException("area H");
        }
    }
}
