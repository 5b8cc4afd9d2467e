/*
 * First watchlist tutorial step. It shows a fixed list of four sample watchlist items and forwards
 * the TutorialType it was prepared with to the second watchlist step.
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
    public class TutorialWatchListTraining1ViewModel : TutorialBaseViewModel<TutorialType>
    {
        public TutorialWatchListTraining1ViewModel(IPlatformService platformService) : base(platformService)
        {
        }

        ObservableCollection<WatchlistsItemTutorialModel> _watchlistItemModels;
        /// <summary>
        /// Built on first read from four hard-coded items, of which only the third has IsCovering
        /// set. A later assignment goes through SetProperty, so bindings are notified of the
        /// change. If null is assigned, the next read rebuilds the default list.
        /// </summary>
        public ObservableCollection<WatchlistsItemTutorialModel> WatchlistItemModels { get => _watchlistItemModels ?? (_watchlistItemModels = new ObservableCollection<WatchlistsItemTutorialModel>{new WatchlistsItemTutorialModel {Title = "October", IsCovering = false}, new WatchlistsItemTutorialModel { Title = "May", IsCovering = false }, new WatchlistsItemTutorialModel { Title = "July", IsCovering = true }, new WatchlistsItemTutorialModel { Title = "June", IsCovering = false } }); set => SetProperty(ref _watchlistItemModels, value); }

        private IMvxAsyncCommand _goNextStepCommand;
        public IMvxAsyncCommand GoNextStepCommand => _goNextStepCommand = _goNextStepCommand ?? new MvxAsyncCommand(OnGoNextStep);

        private async Task OnGoNextStep()
        {
            // Passes TutorialType along unchanged, so the value given to Prepare travels through
            // each step that follows.
            await _navigationService.Navigate<TutorialWatchListTraining2ViewModel, TutorialType>(TutorialType);
        }

        public override void Prepare(TutorialType parameter)
        {
            TutorialType = parameter;
        }

        /// <summary>
        /// Does nothing. TutorialWelcomeViewModel navigates here with no parameter, so on that path
        /// TutorialType keeps its default value.
        /// </summary>
        public override void Prepare()
        {
        }
    }
}
