// Stand-in for Jace.NET (formula engine): CalculationEngine, evaluating through the NCalc package.
using System;
using System.Collections.Generic;
using System.Globalization;
using NCalc;

namespace Jace
{
    public class CalculationEngine
    {
        // Jace's power operator is '^' (XOR in NCalc); variables and functions match case-insensitively.
        // A bad formula throws here, a missing variable when the function is called.
        public Func<Dictionary<string, double>, double> Build(string formulaText)
        {
            if (string.IsNullOrWhiteSpace(formulaText)) throw new ArgumentNullException(nameof(formulaText));
            var text = formulaText.Replace("^", "**");
            var parsed = new Expression(text);
            if (parsed.HasErrors()) throw new ArgumentException($"Invalid formula \"{formulaText}\": {parsed.Error?.Message}");
            return variables =>
            {
                var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { ["e"] = Math.E, ["pi"] = Math.PI };
                if (variables != null)
                    foreach (var v in variables) parameters[v.Key] = v.Value;
                var expression = new Expression(text, new ExpressionContext(parameters, null, null, null, null))
                {
                    Options = ExpressionOptions.IgnoreCaseAtBuiltInFunctions
                };
                return Convert.ToDouble(expression.Evaluate(), CultureInfo.InvariantCulture);
            };
        }
    }
}
