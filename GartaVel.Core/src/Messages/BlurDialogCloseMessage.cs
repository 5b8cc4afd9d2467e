/*
 * MvvmCross messenger message with no payload beyond its sender.
 */
using MvvmCross.Plugin.Messenger;

namespace GartaVel.Core.Messages
{
	public class BlurDialogCloseMessage : MvxMessage
    {
		public BlurDialogCloseMessage(object sender)
		   : base(sender)
		{
		}
	}
}
