/*
 * Config asset holding named float values that Global.Variable reads by key.
 */
using UnityEngine;

namespace NEON.Framework
{
    [CreateAssetMenu(fileName = "GlobalVariable", menuName = "Talrilix/Configs/Global Variables")]
    public class GlobalVar : ScriptableObject
    {
        [SerializeField] public stringFloat values;
    }
}
