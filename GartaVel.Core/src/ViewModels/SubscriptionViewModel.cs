/*
 * View model for a Subscription page whose constructor only sets the page title.
 */
using GartaVel.Core.ViewModels.Base;

namespace GartaVel.Core.ViewModels
{
    public class SubscriptionViewModel : BaseViewModel
    {
        public SubscriptionViewModel()
        {
            Title = "Subscription";
        }
    }
}
