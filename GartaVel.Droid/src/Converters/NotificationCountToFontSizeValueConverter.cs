using System;
using System.Globalization;
using MvvmCross.Converters;

namespace GartaVel.Droid.Converters
{
    /// <summary>
    /// Badge text size in pixels, smaller as the count gets more digits.
    /// </summary>
    public class NotificationCountToFontSizeValueConverter : MvxValueConverter<int, float>
    {
        protected override float Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value < 10)
                return 12f;

            return value < 100 ? 10f : 8f;
        }
    }
}
