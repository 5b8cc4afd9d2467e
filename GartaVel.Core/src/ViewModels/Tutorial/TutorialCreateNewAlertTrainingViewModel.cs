/*
 * Tutorial step that sets its title to "New Alert". Its next-step command passes the TutorialType
 * it received on to the alerts-list step.
 */
using System;
using System.Threading.Tasks;
using GartaVel.Core.Enums;
using GartaVel.Core.Interfaces;
using MvvmCross.Commands;

namespace GartaVel.Core.ViewModels.Tutorial
{
    public class TutorialCreateNewAlertTrainingViewModel : TutorialBaseViewModel<TutorialType>
    {
        public TutorialCreateNewAlertTrainingViewModel(IPlatformService platformService) : base(platformService)
        {
            Title = "New Alert";
        }

        private IMvxAsyncCommand _goNextStepCommand;
        public IMvxAsyncCommand GoNextStepCommand => _goNextStepCommand = _goNextStepCommand ?? new MvxAsyncCommand(OnGoNextStep);

        private async Task OnGoNextStep()
        {
            // If this screen was opened without a parameter, TutorialType still holds its default
            // value, and that value is forwarded.
            await _navigationService.Navigate<TutorialAlertsListTrainingViewModel, TutorialType>(TutorialType);
        }

        public override void Prepare(TutorialType parameter)
        {
            TutorialType = parameter;
        }
    }
}
