using System;
using System.Collections.Generic;
using NEON.Game;

namespace NEON.Framework
{
    /// <summary>
    /// Fixed attribute values. DictInstance is the variable table that compiled formulas read.
    /// </summary>
    [Serializable]
    public class FixedValueDict : Dict<string, double>
    {
        public Dictionary<string, double> DictInstance => this;
    }
}
