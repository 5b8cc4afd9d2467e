/*
 * Pairs an alert condition type with the name shown when choosing it.
 */
using GartaVel.Core.Enums;

namespace GartaVel.Core.Models
{
    public class AlertWhenSelectItemModel
    {
        public AlertWhenType TrackingType { get; set; }
        public string AlertWhenName { get; set; }
    }
}
