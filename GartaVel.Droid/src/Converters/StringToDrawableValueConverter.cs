using System;
using System.Globalization;
using MvvmCross.Converters;

namespace GartaVel.Droid.Converters
{
    /// <summary>
    /// A drawable's name, such as "icon_home", to its resource id; an unknown name gives 0.
    /// </summary>
    public class StringToDrawableValueConverter : MvxValueConverter<string, int>
    {
        protected override int Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            var field = string.IsNullOrEmpty(value) ? null : typeof(Resource.Drawable).GetField(value);

            return field == null ? 0 : (int)field.GetValue(null);
        }
    }
}
