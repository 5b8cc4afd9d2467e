using System;
using System.Globalization;
using Android.Graphics;
using MvvmCross.Converters;

namespace GartaVel.Droid.Converters
{
    /// <summary>
    /// Green for a gain, red for a loss, black for no change or no value.
    /// </summary>
    public class NumberToTextRedAndGreenColorConverter : MvxValueConverter<double?, Color>
    {
        protected override Color Convert(double? value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value > 0)
                return new Color(31, 193, 42);

            return value < 0 ? Color.Red : Color.Black;
        }
    }
}
