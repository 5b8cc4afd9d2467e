/*
 * Converts dp to pixels using the system display density and truncates the result: 10 dp at
 * density 2.75 gives 27.
 */
using Android.Content.Res;
using Android.Views;
using Android.Widget;

namespace GartaVel.Droid.Helpers
{
    public class SizeHelper
    {
		public static readonly int SpinnerOffsetY = 40;

		public static int DpToPx(int dp)
		{
			return (int)(dp * Resources.System.DisplayMetrics.Density);
		}
	}
}
