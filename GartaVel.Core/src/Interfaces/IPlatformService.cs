/*
 * Reports the current platform plus its app store name and the app's store link.
 */
using GartaVel.Core.Enums;

namespace GartaVel.Core.Interfaces
{
    public interface IPlatformService
    {
        string AppLinkInStore { get; }
        PlatformType CurrentPlatform { get; }
        string StoreName { get; }
    }
}
