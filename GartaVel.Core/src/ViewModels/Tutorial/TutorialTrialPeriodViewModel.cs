/*
 * Tutorial screen that ends the tutorial without checking the platform: it sets the "IsFirstStart"
 * key and then opens the menu followed by watchlists. It derives from the non-generic base, so it
 * takes no navigation parameter but still inherits the Skip command.
 */
using System;
using System.Threading.Tasks;
using GartaVel.Core.Interfaces;
using MvvmCross.Commands;
using Plugin.SecureStorage;
using Xamarin.Essentials;

namespace GartaVel.Core.ViewModels.Tutorial
{
    public class TutorialTrialPeriodViewModel : TutorialBaseViewModel
    {
        public TutorialTrialPeriodViewModel(IPlatformService platformService) : base(platformService)
        {
        }

        private IMvxAsyncCommand _goToWatchListCommand;
        public IMvxAsyncCommand GoToWatchListCommand => _goToWatchListCommand = _goToWatchListCommand ?? new MvxAsyncCommand(OnGoToWatchList);

        private async Task OnGoToWatchList()
        {
            CrossSecureStorage.Current.SetValue("IsFirstStart", "true");

            await _navigationService.Navigate<MenuViewModel>();
            await _navigationService.Navigate<WatchlistsViewModel>();
        }
    }
}
