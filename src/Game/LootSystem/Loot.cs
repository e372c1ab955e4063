/*
 * Abstract ScriptableObject base for what LootManager spawns or lists draw.
 */
using UnityEngine;

namespace NEON.Game.LootSystem
{
    public abstract class Loot : ScriptableObject
    {
    }
}
