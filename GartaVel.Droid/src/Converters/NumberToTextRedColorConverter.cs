using System;
using System.Globalization;
using Android.Graphics;
using MvvmCross.Converters;

namespace GartaVel.Droid.Converters
{
    /// <summary>
    /// Red once the count is above zero, grey otherwise.
    /// </summary>
    public class NumberToTextRedColorConverter : MvxValueConverter<int, Color>
    {
        protected override Color Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            return value > 0 ? Color.Red : new Color(112, 112, 112);
        }
    }
}
