/*
 * Returns the first character of the current culture's decimal separator, or a period if reading
 * it throws.
 */
using System.Globalization;

namespace GartaVel.Droid.Helpers
{
    public static class DecimalSeparatorHelper
    {
        private const char DEFAULT_SEPARATOR = '.';

        public static char GetCurrentDecimalSeparator()
        {
            try
            {
                return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
            }
            catch
            {
                return DEFAULT_SEPARATOR;
            }
        }
    }
}
