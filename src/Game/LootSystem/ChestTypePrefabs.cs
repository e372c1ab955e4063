/*
 * A serializable Dict from chest type to prefab, adding nothing.
 */
using System;
using NEON.Game.PowerUps;
using UnityEngine;

namespace NEON.Game.LootSystem
{
    [Serializable]
    public class ChestTypePrefabs : Dict<ChestTypes, GameObject>
    {
    }
}
