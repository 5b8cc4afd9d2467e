using System;
using System.Globalization;
using MvvmCross.Converters;

namespace GartaVel.Droid.Converters
{
    /// <summary>
    /// Two decimals with a sign, e.g. "+1.30", "-0.52" and "0.00"; no value gives an empty text.
    /// </summary>
    public class NumberToPositiveCharacterConverter : MvxValueConverter<double?, string>
    {
        protected override string Convert(double? value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString("+#0.00;-#0.00;0.00", culture) ?? string.Empty;
        }
    }
}
