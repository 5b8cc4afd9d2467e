// Stand-in for Xamarin.Essentials (its served build throws off-device): version tracking kept in
// the device data folder; the browser and share sheet hand the address or text to the device,
// which shows it.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class VersionTracking
    {
        private static readonly Lazy<bool> _isFirstLaunchEver = new Lazy<bool>(() =>
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "versiontracking.txt");
            if (File.Exists(path))
                return false;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "1.0");
            return true;
        });

        public static bool IsFirstLaunchEver => _isFirstLaunchEver.Value;
    }

    /// <summary>
    /// What the app hands to other apps of the device: ("browser", address) or ("share", text).
    /// </summary>
    public static class DeviceHandoff
    {
        public static event Action<string, string> Received;

        internal static Task Hand(string kind, string value)
        {
            Received?.Invoke(kind, value);
            return Task.CompletedTask;
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => DeviceHandoff.Hand("browser", uri);

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => DeviceHandoff.Hand("browser", uri);
    }

    public static class Share
    {
        public static Task RequestAsync(string text) => DeviceHandoff.Hand("share", text);
    }
}
