/*
 * Stores named numeric attributes, each either a fixed value or the text of a Jace formula, and
 * resolves a name to a double. A lookup checks the fixed values first, then the compiled formulas,
 * and then compiles the formula text on first use and caches it. Formulas read the fixed values as
 * their variables. Writing a fixed value under a key hides any formula with the same name.
 */
using System;
using UnityEngine;
namespace NEON.Framework
{
    [System.Serializable]
    public class Attri
    {
        readonly FormulaDict _formulas = new FormulaDict();
        static Jace.CalculationEngine _engine;
        /// <summary>
        /// One calculation engine is created lazily and shared by every Attri instance.
        /// </summary>
        static Jace.CalculationEngine CEngine
        {
            get{
                if (_engine == null) _engine = new Jace.CalculationEngine();
                return _engine;
            }
        }
        public double this[string i]
        {
            get { return Get(i); }
            set { Set(i, value); }
        }
        public FixedValueDict FixedValues = new FixedValueDict();
        public StringString Formulas = new StringString();

        //Make sure you rebuild all formulas if some call the method set using Formulas directly
        public void BuildAllFormulas()
        {
            foreach (var f in Formulas)
            {
                // The indexer assignment replaces any delegate already cached for this key, so
                // edited formula text takes effect.
                _formulas[f.Key] = CEngine.Build(f.Value);
            }
        }
        public double Get(string key)
        {
            if (FixedValues.TryGetValue(key, out double fixedValue))
            {
                return fixedValue;
            }
            else if (_formulas.TryGetValue(key, out var f))
            {
                // The cached delegate is evaluated against the current fixed values, so its result
                // follows later Set calls.
                return f(FixedValues.DictInstance);
            }
            else if (Formulas.TryGetValue(key, out var formulaText))
            {
                var formula = CEngine.Build(formulaText);
                // Add is safe here because this branch is reached only when the cache has no entry
                // for the key. Later calls are served by the branch above.
                _formulas.Add(key, formula);
                return formula(FixedValues.DictInstance);
            }

            throw new Exception($"{key} does not exist");
        }
        public double Get(string key, float defaultValue)
        {
            try
            {
                return Get(key);
            }
            catch (Exception)
            {
                // Any failure, including one raised while evaluating a formula, stores the default
                // as a fixed value. From then on it hides any formula for this key.
                Set(key, defaultValue);
                return defaultValue;
            }
        }
        public void Set(string key, float value)
        {
            FixedValues[key] = value;
        }
        public void Set(string key, double value)
        {
            FixedValues[key] = value;
        }
        public void Set(string key, int value)
        {
            FixedValues[key] = value;
        }
        public void Set(string key, bool value)
        {
            // Booleans are stored as 1 or 0 so that formulas can use them as numbers.
            FixedValues[key] = value ? 1 : 0;
        }
        public float f(string i)
        {
            return (float)Get(i);
        }
        public int i(string i)
        {
            // The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
            return (int)Get(i);
        }
    }
}
