/*
 * Watch list row with counts whose commands pass the item itself to settable delete and update
 * callbacks.
 */
using System;
using GartaVel.Core.Models.Base;
using MvvmCross.Commands;

namespace GartaVel.Core.Models
{
    public class WatchlistItemModel : BaseButtonsOptionModel
    {
		public long Id { get; set; }
        public string Title { get; set; }
		public int AlertsCount { get; set; }
        public int TriggeredCount { get; set; }

		//Commands
		public IMvxCommand DeleteWatchlistCommand => new MvxCommand(() => DeleteWatchlist?.Invoke(this));
		/// <summary>
		/// Each read creates a new command; if the callback is null, executing it does nothing.
		/// </summary>
		public IMvxCommand UpdateWatchlistCommand => new MvxCommand(() => UpdateWatchlist?.Invoke(this));

		//Launch Actions
		public Action<WatchlistItemModel> DeleteWatchlist { get; set; }
		public Action<WatchlistItemModel> UpdateWatchlist { get; set; }
    }
}
