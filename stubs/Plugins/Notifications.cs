// Stand-in for Plugin.Notifications: keeps the app icon's badge count, which the device shows.
using System.Threading.Tasks;

namespace Plugin.Notifications
{
    public interface INotifications
    {
        Task SetBadge(int value);
        Task<int> GetBadge();
        Task CancelAll();
    }

    public static class CrossNotifications
    {
        public static INotifications Current { get; } = new DeviceNotifications();
    }

    public class DeviceNotifications : INotifications
    {
        public int Badge { get; private set; }

        public Task SetBadge(int value)
        {
            Badge = value;
            return Task.CompletedTask;
        }

        public Task<int> GetBadge() => Task.FromResult(Badge);

        /// <summary>
        /// Removes the shown notifications, and with them the badge.
        /// </summary>
        public Task CancelAll() => SetBadge(0);
    }
}
