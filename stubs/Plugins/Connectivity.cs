// Stand-in for Plugin.Connectivity: the device is connected; the event exists for subscribers.
namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : System.EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public interface IConnectivity
    {
        bool IsConnected { get; }
        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    using Plugin.Connectivity.Abstractions;

    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new DeviceConnectivity();
    }

    public class DeviceConnectivity : IConnectivity
    {
        public bool IsConnected => true;
        /// <summary>
        /// Handlers are dropped, so ConnectivityChanged never fires here. The plugin raises it
        /// whenever the network state changes.
        /// </summary>
        public event ConnectivityChangedEventHandler ConnectivityChanged { add { } remove { } }
    }
}
