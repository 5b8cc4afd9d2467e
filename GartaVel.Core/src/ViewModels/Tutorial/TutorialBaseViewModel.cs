/*
 * Common base for the tutorial screens. It holds the platform service and the TutorialType that is
 * passed from step to step, and provides a Skip command that ends the tutorial the same way the
 * last step does. The generic subclass adds the MvvmCross typed Prepare so that a step can receive
 * TutorialType through navigation.
 */
using System;
using System.Threading.Tasks;
using GartaVel.Core.Enums;
using GartaVel.Core.Interfaces;
using GartaVel.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Plugin.SecureStorage;

namespace GartaVel.Core.ViewModels.Tutorial
{
    public class TutorialBaseViewModel : BaseViewModel
    {
        private IMvxAsyncCommand _skipCommand;
        public IMvxAsyncCommand SkipCommand => _skipCommand = _skipCommand ?? new MvxAsyncCommand(OnSkip);
        protected readonly IPlatformService platformService;

        /// <summary>
        /// Stays at its default until a typed Prepare assigns it; each step forwards it unchanged
        /// to the next screen.
        /// </summary>
        protected TutorialType TutorialType;


        public TutorialBaseViewModel(IPlatformService platformService)
        {
            this.platformService = platformService;
        }

        private async Task OnSkip()
        {
            // Writing this key makes MainViewModel route to the menu and watchlists instead of the
            // tutorial on later starts.
            CrossSecureStorage.Current.SetValue("IsFirstStart", "true");

            // iOS opens watchlists directly, while other platforms push the menu first and then
            // watchlists.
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

    public abstract class TutorialBaseViewModel<TParameter> : TutorialBaseViewModel, IMvxViewModel<TParameter>
    {
        public TutorialBaseViewModel(IPlatformService platformService) : base(platformService)
        {
        }

        /// <summary>
        /// Each step implements this to store the incoming value; the steps shown assign it to
        /// TutorialType.
        /// </summary>
        public abstract void Prepare(TParameter parameter);
    }
}
