using System;
using System.Globalization;
using Android.Graphics;
using MvvmCross.Converters;

namespace GartaVel.Droid.Converters
{
    /// <summary>
    /// A colour written as "#rrggbb"; no text gives black.
    /// </summary>
    public class StringToTextColorConverter : MvxValueConverter<string, Color>
    {
        protected override Color Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value) ? Color.Black : new Color(Color.ParseColor(value));
        }
    }
}
