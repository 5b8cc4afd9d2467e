/*
 * MvvmCross messenger message carrying its sender and a refresh flag that only the constructor
 * sets.
 */
using MvvmCross.Plugin.Messenger;

namespace GartaVel.Core.Messages
{
    public class CompaniesListDownloadedMessage : MvxMessage
    {
		public bool Refresh { get; private set; }

		public CompaniesListDownloadedMessage(object sender, bool refresh)
            : base(sender)
        {
            Refresh = refresh;
        }
    }
}
