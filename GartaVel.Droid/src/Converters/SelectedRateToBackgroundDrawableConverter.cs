using System;
using System.Globalization;
using Android.App;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using GartaVel.Core.Enums;
using GartaVel.Core.Extensions;
using MvvmCross.Converters;

namespace GartaVel.Droid.Converters
{
    /// <summary>
    /// A rating star, named by the parameter ("One" to "Five"), is filled up to the selected rating.
    /// </summary>
    public class SelectedRateToBackgroundDrawableConverter : MvxValueConverter<AppRatingEnum, Drawable>
    {
        protected override Drawable Convert(AppRatingEnum value, Type targetType, object parameter, CultureInfo culture)
        {
            var star = parameter.ToString().ToEnum<AppRatingEnum>();
            var drawable = value >= star ? Resource.Drawable.rate_star_selected : Resource.Drawable.rate_star_unselected;

            return ContextCompat.GetDrawable(Application.Context, drawable);
        }
    }
}
