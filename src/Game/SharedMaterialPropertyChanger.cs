/*
 * An edit-mode component holding a shader property key, a shared material and a float value as
 * inspector fields.
 */
using UnityEngine;

namespace NEON.Game
{
    [ExecuteInEditMode]
    public class SharedMaterialPropertyChanger : MonoBehaviour
    {
        public string Key;
        private float oldValue;
        public Material sharedMat;
        public float Value;
    }
}
