/*
 * View model for a Rate Us page that only sets its title.
 */
using GartaVel.Core.ViewModels.Base;

namespace GartaVel.Core.ViewModels
{
    public class RateUsViewModel : BaseViewModel
    {
        public RateUsViewModel()
        {
            Title = "Rate Us";
        }
    }
}
