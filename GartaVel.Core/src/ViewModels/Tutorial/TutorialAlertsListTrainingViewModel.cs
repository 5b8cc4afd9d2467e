/*
 * Final tutorial step. It stores the TutorialType it receives, and its next-step command marks the
 * tutorial as done by setting "IsFirstStart". On iOS it then opens only the watchlists screen; on
 * other platforms it opens the menu first and then watchlists.
 */
using System;
using System.Threading.Tasks;
using GartaVel.Core.Enums;
using GartaVel.Core.Interfaces;
using MvvmCross.Commands;
using Plugin.SecureStorage;

namespace GartaVel.Core.ViewModels.Tutorial
{
    public class TutorialAlertsListTrainingViewModel : TutorialBaseViewModel<TutorialType>
    {
        public TutorialAlertsListTrainingViewModel(IPlatformService platformService) : base(platformService)
        {
        }

        private IMvxAsyncCommand _goNextStepCommand;
        public IMvxAsyncCommand GoNextStepCommand => _goNextStepCommand = _goNextStepCommand ?? new MvxAsyncCommand(OnGoNextStep);

        public override void Prepare(TutorialType parameter)
        {
            TutorialType = parameter;
        }

        public override void Prepare()
        {
        }

        private async Task OnGoNextStep()
        {
            // Set before navigating; MainViewModel checks only whether this key exists, so it
            // skips the tutorial on later starts.
            CrossSecureStorage.Current.SetValue("IsFirstStart", "true");

            if (platformService.CurrentPlatform == PlatformType.iOS)
            {
                await _navigationService.Navigate<WatchlistsViewModel>();
            }
            else
            {
                await _navigationService.Navigate<MenuViewModel>();
                await _navigationService.Navigate<WatchlistsViewModel>();

            }
        }
    }
}
