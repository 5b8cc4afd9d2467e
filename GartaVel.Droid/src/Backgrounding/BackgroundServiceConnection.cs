using Android.Content;
using Android.OS;
using Object = Java.Lang.Object;

namespace GartaVel.Droid.Backgrounding
{
    /// <summary>
    /// Holds the service's binder once the binding is made; it is null until then.
    /// </summary>
    public class BackgroundServiceConnection : Object, IServiceConnection
    {
        public BackgroundServiceBinder Binder { get; private set; }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            Binder = service as BackgroundServiceBinder;
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            Binder = null;
        }
    }
}
