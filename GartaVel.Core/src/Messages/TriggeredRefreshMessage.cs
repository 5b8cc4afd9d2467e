/*
 * MvvmCross messenger message holding its sender and a refresh flag, read-only after construction.
 */
using MvvmCross.Plugin.Messenger;

namespace GartaVel.Core.Messages
{
    public class TriggeredRefreshMessage : MvxMessage
    {
		public bool Refresh{ get; private set; }

		public TriggeredRefreshMessage(object sender, bool refresh)
           : base(sender)
        {
            Refresh = refresh;
        }
    }
}
