/*
 * Maps a bound flag to visibility the other way round.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace GartaVel.Droid.Converters
{
    /// <summary>
    /// Gone when true, shown when false.
    /// </summary>
    public class VisibilityGoneValueConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // True frees the view's space as well as hiding it.
            return value ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
