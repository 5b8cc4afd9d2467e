/*
 * Lifts the double RoundDown truncation to nullable values and passes null through unchanged.
 */
using System;

namespace GartaVel.Core.Extensions
{
    public static class NullableDoubleExtensions
    {
        public static double? RoundDown(this double? value, double decimalPlaces = 2)
        {
            if (!value.HasValue)
                return value;

            return value.Value.RoundDown(decimalPlaces);
        }
    }
}
