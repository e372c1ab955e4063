using System;
using TMPro;
using UnityEngine;

namespace NEON.UI
{
    /// <summary>
    /// Writes a player attribute into a text.
    /// </summary>
    public class PlayerStateValueSyncer : MonoBehaviour
    {
        public TMP_Text txt;

        protected virtual void Update()
        {
            throw new NotImplementedException("area J");
        }
    }
}
