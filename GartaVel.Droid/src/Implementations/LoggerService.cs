/*
 * Forwards error, info and warning messages with their tag to Android's Log at the matching
 * priority, without changing them.
 */
using Android.Util;
using GartaVel.Core.Interfaces;

namespace GartaVel.Droid.Implementations
{
    public class LoggerService : ILoggerService
    {
        public void Error(string tag, string massage)
        {
            Log.Error(tag, massage);
        }

        public void Info(string tag, string massage)
        {
            Log.Info(tag, massage);
        }

        public void Warn(string tag, string massage)
        {
            Log.Warn(tag, massage);
        }
    }
}
