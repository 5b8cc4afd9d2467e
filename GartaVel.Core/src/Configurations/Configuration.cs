/*
 * App-wide settings: an environment constant plus writable static values for a OneSignal app id,
 * three intervals and an item count.
 */
using GartaVel.Core.Enums;
using System;
namespace GartaVel.Core.Configurations
{
    public class Configuration
    {
        public const Enviropment ENVIROPMENT = Enviropment.Production;

        public static string AppIdOneSignal = "ONESIGNAL_APP_ID";

        /// <summary>
        /// One minute; the next two are one day and five seconds.
        /// </summary>
        public static TimeSpan TimeUpdateDatas = new TimeSpan(0, 1, 0);
        public static TimeSpan TimeUpdateCompanyNames = new TimeSpan(1, 0, 0, 0);
        public static TimeSpan TimeSendReadedAlerts = new TimeSpan(0, 0, 0, 5);

        public static int CountTakeItems = 10;
    }
}
