/*
 * Second watchlist tutorial step. It shows the same four sample items as the first step and sends
 * its TutorialType on to the create-new-alert step.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GartaVel.Core.Enums;
using GartaVel.Core.Interfaces;
using GartaVel.Core.Models;
using MvvmCross.Commands;

namespace GartaVel.Core.ViewModels.Tutorial
{
    public class TutorialWatchListTraining2ViewModel : TutorialBaseViewModel<TutorialType>
    {
        public TutorialWatchListTraining2ViewModel(IPlatformService platformService) : base(platformService)
        {
        }

        ObservableCollection<WatchlistsItemTutorialModel> _watchlistItemModels;
        /// <summary>
        /// Each instance builds its own copy of the sample list on first read, with only the third
        /// item marked IsCovering. Assigning through the setter raises a change notification. If
        /// null is assigned, the next read recreates the default items.
        /// </summary>
        public ObservableCollection<WatchlistsItemTutorialModel> WatchlistItemModels { get => _watchlistItemModels ?? (_watchlistItemModels = new ObservableCollection<WatchlistsItemTutorialModel>{new WatchlistsItemTutorialModel {Title = "October", IsCovering = false}, new WatchlistsItemTutorialModel { Title = "May", IsCovering = false }, new WatchlistsItemTutorialModel { Title = "July", IsCovering = true }, new WatchlistsItemTutorialModel { Title = "June", IsCovering = false } }); set => SetProperty(ref _watchlistItemModels, value); }

        private IMvxAsyncCommand _goNextStepCommand;
        public IMvxAsyncCommand GoNextStepCommand => _goNextStepCommand = _goNextStepCommand ?? new MvxAsyncCommand(OnGoNextStep);

        private async Task OnGoNextStep()
        {
            // Forwards the value received in Prepare; the create-new-alert step then passes it on
            // to the alerts-list step.
            await _navigationService.Navigate<TutorialCreateNewAlertTrainingViewModel, TutorialType>(TutorialType);
        }

        public override void Prepare(TutorialType parameter)
        {
            TutorialType = parameter;
        }

        /// <summary>
        /// Empty, so opening this screen without a parameter leaves TutorialType at its default.
        /// </summary>
        public override void Prepare()
        {
        }
    }
}
