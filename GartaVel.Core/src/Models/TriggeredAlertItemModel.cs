/*
 * Holds one triggered alert's data for display and exposes three commands that pass this row to
 * whichever callback its owner assigns to EditAlert, DeleteAlert or MarkAsViewed.
 */
using GartaVel.Core.Enums;
using GartaVel.Core.Models.Base;
using MvvmCross.Commands;
using System;

namespace GartaVel.Core.Models
{
    /// <summary>
    /// Row for a triggered alert in the notification list.
    /// </summary>
    public class TriggeredAlertItemModel : BaseButtonsOptionModel
    {
        public long Id { get; set; }
        public string CompanyName { get; set; }
        public string CompanyFullName { get; set; }
        public AlertWhenType AlertWhen { get; set; }
        public double Value { get; set; }
        /// <summary>
        /// Nullable, so an absent year high or low stays null instead of reading as zero.
        /// </summary>
        public double? YearHigh { get; set; }
        public double? YearLow { get; set; }
        public long WatchlistId { get; set; }
        public bool IsTriggered { get; set; }
        public string WatchlistName { get; set; }
        public DateTime? DateUpdated { get; set; }
        public bool IsNotificationReaded { get; set; }
        public bool IsViewed { get; set; }

        /// <summary>
        /// Each read builds a new command, and the Action is read only when the command runs, so a
        /// callback assigned later still applies; a null Action makes the command do nothing.
        /// </summary>
        public IMvxCommand DeleteAlertCommand => new MvxCommand(() => { DeleteAlert?.Invoke(this); });
        public IMvxCommand EditOrDetalsAlertCommand => new MvxCommand(() => { EditAlert?.Invoke(this); });
        public IMvxCommand MarkAlertAsViewedCommand => new MvxCommand(() => { MarkAsViewed?.Invoke(this); });
        public Action<TriggeredAlertItemModel> EditAlert { get; set; }
        public Action<TriggeredAlertItemModel> DeleteAlert { get; set; }
        public Action<TriggeredAlertItemModel> MarkAsViewed { get; set; }
    }
}
