/*
 * Declares one call that returns an identifier string for the current device.
 */
namespace GartaVel.Core.Helpers.Interfaces
{
    public interface IDeviceHelper
    {
        string GetDeviceId();
    }
}
