/*
 * Start-up view model that decides which screen the app shows first. ShowFirstViewModelCommand
 * clears stored login and key state, and on a fresh install it also clears the first-start flag
 * and the registered in-app messages. It then opens the menu and watchlists if the "IsFirstStart"
 * key exists, or the tutorial welcome screen if it does not. The tutorial screens set that key
 * when the user finishes or skips them. LoadCompaniesName fetches company names when the file
 * helper reports an update is due, saves the mapped list and publishes a downloaded message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Messages;
using GartaVel.Core.Models;
using GartaVel.Core.Models.Responses;
using GartaVel.Core.Providers.Interfaces;
using GartaVel.Core.ViewModels.Base;
using GartaVel.Core.ViewModels.Tutorial;
using MvvmCross.Commands;
using Plugin.SecureStorage;
using Xamarin.Essentials;

namespace GartaVel.Core.ViewModels.Main
{
    public class MainViewModel : BaseViewModel
    {
        private readonly IAlertProvider _alertsProvider;
        private readonly IMapper _mapper;
        private readonly IFileCompaniesHelper _fileCompanyService;
        private readonly IInAppMessageHelper _inAppMessageHelper;
        private readonly IAlphaVantageProvider _alphaVantageProvider;
        
        public MainViewModel(IAlertProvider alertsProvider,
            IMapper mapper,
            IFileCompaniesHelper fileCompanyService,
            IInAppMessageHelper inAppMessageHelper,
            IAlphaVantageProvider alphaVantageProvider)
        {
            _alertsProvider = alertsProvider;
            _mapper = mapper;
            _fileCompanyService = fileCompanyService;
            _inAppMessageHelper = inAppMessageHelper;
            _alphaVantageProvider = alphaVantageProvider;
        }

        private IMvxAsyncCommand _showFirstViewModelCommand;
        public IMvxAsyncCommand ShowFirstViewModelCommand => _showFirstViewModelCommand = _showFirstViewModelCommand ?? new MvxAsyncCommand(OnShowFirstViewModel);

        public override Task Initialize()
        {
            return base.Initialize();
        }

        private async Task OnShowFirstViewModel()
        {
            // This key is deleted on every run of the command, not only on the first launch.
            CrossSecureStorage.Current.DeleteKey("IsLoginRequestInvoked");

            _alphaVantageProvider.ClearKey();
           
            // IsFirstLaunchEver is true only on the first launch after install. Removing the flag
            // here sends the check below to the welcome screen even if secure storage still holds
            // a value.
            if (VersionTracking.IsFirstLaunchEver)
            {
                CrossSecureStorage.Current.DeleteKey("IsFirstStart");
                _inAppMessageHelper.ClearRegisteredMesseges();
            }

            // Only the presence of the key is tested, not its stored value.
            if (CrossSecureStorage.Current.HasKey("IsFirstStart"))
            {
                // The menu is pushed first so that watchlists opens on top of it.
                await _navigationService.Navigate<MenuViewModel>();
                await _navigationService.Navigate<WatchlistsViewModel>();
            }
            else
            {
                await _navigationService.Navigate<TutorialWelcomeViewModel>();
            }                   
        }

        private async Task LoadCompaniesName()
        {
            // Returns early when no update is due, leaving the saved list as it is and publishing
            // no message.
            var isNeedUpdate = _fileCompanyService.CheckUpdate();

            if (!isNeedUpdate)
            {
                return;
            }

            var response = await Execute(() => _alertsProvider.GetCompanyNames());

            // A cancelled request is retried exactly once. Any other error, or a failure on the
            // retry, ends the method without a message.
            if (response.HasErrors && response.Exception is TaskCanceledException)
            {
                response = await Execute(() => _alertsProvider.GetCompanyNames());
            }

            if (response.HasErrors)
            {
                return;
            }

            // ToList materialises the mapped sequence so the helper receives a concrete list.
            var companiesActive = _mapper.Map<IEnumerable<ResponseCompanyNameModel>, IEnumerable<SelectCompanyItemModel>>(response.Object).ToList();

            _fileCompanyService.SaveComnpaniesName(companiesActive);

            // Published only on the success path, after the save call has returned.
            _messenger
               .Publish(new CompaniesListDownloadedMessage(this, true)
               );
        }
        protected override void OnNetworkConnectChanged(bool IsConnected)
        {
            base.OnNetworkConnectChanged(IsConnected);
        }
    }
}
