using System;
using System.Collections.Generic;
using NEON.Game;

namespace NEON.Framework
{
    /// <summary>
    /// Compiled formulas by key; each takes the fixed values as its variables.
    /// </summary>
    public class FormulaDict : Dict<string, Func<Dictionary<string, double>, double>>
    {
    }
}
