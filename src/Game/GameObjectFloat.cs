/*
 * A serializable Dict keyed by GameObject, with float values, adding nothing.
 */
using System;
using UnityEngine;

namespace NEON.Game
{
    [Serializable]
    public class GameObjectFloat : Dict<GameObject, float>
    {
    }
}
