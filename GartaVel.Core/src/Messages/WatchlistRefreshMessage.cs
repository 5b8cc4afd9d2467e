/*
 * MvvmCross messenger message whose only payload besides the sender is a refresh flag set at
 * construction.
 */
using MvvmCross.Plugin.Messenger;

namespace GartaVel.Core.Messages
{
    public class WatchlistRefreshMessage : MvxMessage
    {
        public bool Refresh { get; private set; }

		public WatchlistRefreshMessage(object sender, bool refresh)
            : base(sender)
        {
            Refresh = refresh;
        }
    }
}
