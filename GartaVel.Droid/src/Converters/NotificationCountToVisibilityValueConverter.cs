using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace GartaVel.Droid.Converters
{
    /// <summary>
    /// The badge shows only while there is something to count.
    /// </summary>
    public class NotificationCountToVisibilityValueConverter : MvxValueConverter<int, ViewStates>
    {
        protected override ViewStates Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            return value > 0 ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
