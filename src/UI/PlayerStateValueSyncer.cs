using NEON.Framework;
using TMPro;
using UnityEngine;

namespace NEON.UI
{
    /// <summary>
    /// Writes a player attribute into a text, each time the attribute changes.
    /// </summary>
    public class PlayerStateValueSyncer : MonoBehaviour
    {
        public TMP_Text txt;
        public PlayerStateInt Value;

        private int? shown;

        protected virtual void Update()
        {
            int value = Value;
            if (shown == value)
                return;
            shown = value;
            txt.text = value.ToString();
        }
    }
}
