/*
 * Returns the device's Android ID from the secure settings, read through the application context's
 * content resolver.
 */
using Android.App;
using Android.Provider;
using GartaVel.Core.Helpers.Interfaces;

namespace GartaVel.Droid.Helpers
{
    public class DeviceHelper : IDeviceHelper
    {
        public string GetDeviceId()
        {
	        var id = Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);

	        return id;
        }
    }
}
