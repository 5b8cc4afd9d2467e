/*
 * Holds a settable OneSignal id and turns notification subscription on or off.
 */
namespace GartaVel.Core.Interfaces
{
    public interface IPushService
    {
        string OneSignalId { get; set; }
        void UnsubscribeFromNotifications();
        void SubscribeForNotifications();
    }
}
