// Stand-ins for the Android halves of Acr.UserDialogs (it keeps the activity it is given),
// Microcharts.Droid (the chart view keeps its chart and draws nothing) and Xamarin.Auth (its UI
// opens the sign-in page in the device's browser).
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static Activity Activity { get; private set; }

        public static void Init(Activity activity) => Activity = activity;
    }
}

namespace Microcharts.Droid
{
    public class ChartView : View
    {
        public ChartView(Context context) : base(context) { }
        public ChartView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Chart Chart { get; set; }
    }
}

namespace Xamarin.Auth
{
    public static class CustomTabsConfiguration
    {
        public static string CustomTabsClosingMessage { get; set; }
    }

    public static class AuthenticatorAndroidExtensions
    {
        public static Intent GetUI(this Authenticator authenticator, Context context) =>
            new Intent(Intent.ActionView, Android.Net.Uri.Parse(authenticator.GetInitialUrl().ToString()));
    }
}
