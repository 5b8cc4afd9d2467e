/*
 * MvvmCross converter that binds an optional number as text with two decimals, truncated by
 * RoundDown (2.579 shows as "2.57"); null shows an empty string.
 */
using System;
using System.Globalization;
using GartaVel.Core.Extensions;
using MvvmCross.Converters;

namespace GartaVel.Core.Converters
{
    public class NullableDoubleToDecimalStringConverter : MvxValueConverter<double?, string>
    {
        protected override string Convert(double? value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value.HasValue)
                return string.Empty;

            return value.Value.RoundDown(2).ToString("0.00");
        }
    }
}
