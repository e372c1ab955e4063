/*
 * Marks a player spawn spot in the editor with an icon gizmo that does not scale.
 */
using UnityEngine;

namespace NEON.Game
{
    public class PlayerSpawnPoint : MonoBehaviour
    {
        void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, "player.png", false);
        }
    }
}
