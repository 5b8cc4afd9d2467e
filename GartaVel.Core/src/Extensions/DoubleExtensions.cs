using System;

namespace GartaVel.Core.Extensions
{
	public static class DoubleExtensions
	{
        /// <summary>
        /// Truncates toward zero rather than rounding: 2.579 becomes 2.57 and -2.579 becomes -2.57.
        /// The scaled value is first rounded to 6 places, so 4.35 (434.99999999999994 scaled) stays
        /// 4.35.
        /// </summary>
        public static double RoundDown(this double value, double decimalPlaces = 2)
        {
            var powerOfTen = Math.Pow(10, decimalPlaces);
            return Math.Truncate(Math.Round(value * powerOfTen, 6)) / powerOfTen;
        }
    }
}
