using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace GartaVel.Droid.Converters
{
    /// <summary>
    /// Shown when true; gone, taking no space, when false.
    /// </summary>
    public class DirectVisibilityValueConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
