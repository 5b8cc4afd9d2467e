using System;
using System.Globalization;
using MvvmCross.Converters;

namespace GartaVel.Droid.Converters
{
    /// <summary>
    /// A price field's text in the current culture: zero shows as an empty field, and text that
    /// is not a number reads back as zero.
    /// </summary>
    public class PriceToStringValueConverter : MvxValueConverter<double, string>
    {
        protected override string Convert(double value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == 0 ? string.Empty : value.ToString("0.##", culture);
        }

        protected override double ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return double.TryParse(value, NumberStyles.Number, culture, out var price) ? price : 0;
        }
    }
}
