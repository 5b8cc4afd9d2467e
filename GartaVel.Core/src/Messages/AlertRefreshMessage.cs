/*
 * MvvmCross messenger message carrying its sender and a refresh flag fixed at construction.
 */
using MvvmCross.Plugin.Messenger;

namespace GartaVel.Core.Messages
{
    public class AlertRefreshMessage : MvxMessage
    {
        public bool Refresh { get; private set; }

        public AlertRefreshMessage(object sender, bool refresh)
           : base(sender)
        {
            Refresh = refresh;
        }
    }
}
