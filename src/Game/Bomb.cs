/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace NEON.Game
{
    public class Bomb : MonoBehaviour
    {
    }
}
