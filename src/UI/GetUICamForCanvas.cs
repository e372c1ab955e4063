/*
 * Once the global instance exists, assigns the global UI camera to this object's Canvas and then
 * removes this component.
 */
using System.Collections;
using NEON.Framework;
using UnityEngine;

namespace NEON.UI
{
    public class GetUICamForCanvas : MonoBehaviour
    {
        private IEnumerator Start()
        {
            while (Global.Instance == null) yield return null;
            GetComponent<Canvas>().worldCamera = Global.UICamera;
            Destroy(this);
        }
    }
}
