// Stand-in for I2 Localization (localization plug-in): Localize, the component that holds a term.
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string Term { get; set; } = "";

        public void SetTerm(string primary)
        {
            Term = primary;
        }
    }
}
