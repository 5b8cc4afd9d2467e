using Android.App;
using Android.Content;
using Android.OS;

namespace GartaVel.Droid.Backgrounding
{
    /// <summary>
    /// Bound by MainActivity for as long as the app runs.
    /// </summary>
    public class BackgroundService : Service
    {
        public bool IsLocked { get; set; }

        public override IBinder OnBind(Intent intent)
        {
            return new BackgroundServiceBinder(this);
        }
    }

    public class BackgroundServiceBinder : Binder
    {
        private readonly BackgroundService _service;

        public BackgroundServiceBinder(BackgroundService service)
        {
            _service = service;
        }

        /// <summary>
        /// Called on every pause, and Unlocked on every resume, so the service is locked while the
        /// app is in the background.
        /// </summary>
        public void Locked()
        {
            _service.IsLocked = true;
        }

        public void Unlocked()
        {
            _service.IsLocked = false;
        }
    }
}
