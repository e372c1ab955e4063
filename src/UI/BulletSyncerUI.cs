/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using NEON.Game;
using UnityEngine;

namespace NEON.UI
{
    public class BulletSyncerUI : MonoBehaviour
    {
    }
}
