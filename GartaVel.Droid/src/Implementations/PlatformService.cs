/*
 * Supplies the Android platform type, the store name and the app's store listing link as fixed
 * values.
 */
using GartaVel.Core.Enums;
using GartaVel.Core.Interfaces;

namespace GartaVel.Droid.Implementations
{
    public class PlatformService : IPlatformService
    {
	    public string AppLinkInStore => "https://play.google.com/store/apps/details?id=com.gartavel.droid";
        public string StoreName => "Google Play";
        public PlatformType CurrentPlatform => PlatformType.Android;
    }
}
