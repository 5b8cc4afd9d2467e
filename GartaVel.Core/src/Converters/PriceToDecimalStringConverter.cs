/*
 * MvvmCross converter that binds a price as text with two truncated decimals, formatted under the
 * current thread culture rather than the culture argument.
 */
using System;
using System.Globalization;
using GartaVel.Core.Extensions;
using MvvmCross.Converters;

namespace GartaVel.Core.Converters
{
    public class PriceToDecimalStringConverter : MvxValueConverter<double, string>
    {
        protected override string Convert(double value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.RoundDown(2).ToString("0.00");
        }
    }
}
