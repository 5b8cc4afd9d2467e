/*
 * Collects feature and improvement feedback plus an email address, then saves them with the rating
 * that Prepare took from the navigation parameter, so Prepare must run before SubmitCommand.
 * Editing either description makes the view read IsSubmitButtonEnabled again, and that read runs
 * validation on the whole object. Editing the email updates IsUserEmailValid on every change. A
 * successful save closes the dialog and then publishes the close message for the backdrop. A
 * failed save shows a toast instead.
 */
using System;
using System.Net.Mail;
using System.Threading.Tasks;
using GartaVel.Core.Enums;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Interfaces;
using GartaVel.Core.Messages;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.NavigateModels.Parameters;
using GartaVel.Core.Providers.Interfaces;
using GartaVel.Core.ValidationAttributes;
using GartaVel.Core.ViewModels.Base;
using MvvmCross.Commands;

namespace GartaVel.Core.ViewModels.Dialogs
{
    /// <summary>
    /// Feedback dialog in the rating chain. The rating chosen earlier arrives through
    /// NavigateRateModel.
    /// </summary>
    public class FeaturesAndImprovementsDialogViewModel : BaseDialogViewModel<NavigateRateModel>
    {
        private readonly IRateUsProvider _rateUsProvider;
        private readonly IUserHelper _userHelper;
        private readonly IAlertService _alertService;
        private readonly IValidationHelper _validationHelper;

        /// <summary>
        /// Set only in Prepare and sent unchanged as the request's AppRating.
        /// </summary>
        private AppRatingEnum _appRating;
        private string _ratingDescription;

        public FeaturesAndImprovementsDialogViewModel(IRateUsProvider rateUsProvider, IUserHelper userHelper, IAlertService alertService, IValidationHelper validationHelper)
        {
            _rateUsProvider = rateUsProvider;
            _userHelper = userHelper;
            _alertService = alertService;
            _validationHelper = validationHelper;
        }

        private IMvxAsyncCommand _submitCommand;
        public IMvxAsyncCommand SubmitCommand => _submitCommand = _submitCommand ?? new MvxAsyncCommand(OnSubmit);

        [RequiredFeaturesDescription]
        public string FeaturesDescription
        {
            get => _featuresDescription;
            set
            {
                SetProperty(ref _featuresDescription, value);
                // The submit state depends on both descriptions, so each setter raises it again.
                RaisePropertyChanged(nameof(IsSubmitButtonEnabled));
            }
        }

        [RequiredImprovementsDescription]
        public string ImprovementsDescription
        {
            get => _improvementsDescription;
            set
            {
                SetProperty(ref _improvementsDescription, value);
                RaisePropertyChanged(nameof(IsSubmitButtonEnabled));
            }
        }

        public string UserEmail
        {
            get => _userEmail;

            set
            {
                // Updates IsUserEmailValid before the new value is stored.
                IsValidEmail(value);
                SetProperty(ref _userEmail, value);
            }
        }

        public bool IsUserEmailValid
        {
            get => _isUserEmailValid;
            set => SetProperty(ref _isUserEmailValid, value);
        }

        private string _featuresDescription;
        private string _improvementsDescription;
        private string _userEmail;
        private bool _isUserEmailValid;

        public bool IsSubmitButtonEnabled
        {
            get
            {
                // Recomputed on every read by running this object's validation attributes. The
                // field only keeps the last result.
                _isSubmitButtonEnabled = _validationHelper.Validate(this, true);
                return _isSubmitButtonEnabled;
            }
        }

        private bool _isSubmitButtonEnabled;

        public override void Prepare(NavigateRateModel parameter)
        {
            // The parameter is dereferenced without a check, so a null parameter throws here.
            _appRating = parameter.SelectedRating;
            _ratingDescription = parameter.RatingDescription;
        }
        private void IsValidEmail(string email)
        {
            try
            {
                var addr = new MailAddress(email);
                IsUserEmailValid = addr.Address == email;
            }
            catch
            {
                IsUserEmailValid = false;
            }
        }

        private async Task OnSubmit()
        {
            // The request takes the current property values at the moment of submit, plus the user
            // id from the helper.
            var request = new RequestSaveAppRating
            {
                AppRating = _appRating,
                Email = UserEmail,
                Features = FeaturesDescription,
                Improvements = ImprovementsDescription,
                UserId = _userHelper.UserId
            };

            // The provider call goes through the base Execute, and success or failure is read from
            // the result's HasErrors.
            var result = await Execute(() => _rateUsProvider.SaveAppRating(request));

            // On failure the dialog stays open, so the user can submit again.
            if (result.HasErrors)
            {
                // A toast is shown and the entered text stays in place for another attempt.
                _alertService.ShowToast("Can’t connect to the GartaVel network");
                return;
            }
                   
            await _navigationService.Close(this);
            // Published after closing, so BlurDialogViewModel closes the backdrop as well.
            _messenger.Publish(new BlurDialogCloseMessage(this));
        }
    }
}
