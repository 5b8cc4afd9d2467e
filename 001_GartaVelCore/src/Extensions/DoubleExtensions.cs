using System;

namespace GartaVel.Core.Extensions
{
	public static class DoubleExtensions
	{
        /// <summary>
        /// Truncates toward zero rather than rounding: 2.579 becomes 2.57 and -2.579 becomes -2.57.
        /// </summary>
        public static double RoundDown(this double value, double decimalPlaces = 2)
        {
            var powerOfTen = Convert.ToDouble(Math.Pow(10, decimalPlaces));
            return Math.Truncate(value * powerOfTen) / powerOfTen;
        }
    }
}
