/*
 * A feedback dialog that collects a rating, an optional email, a features text and a required
 * improvements text, then submits them. The rating and improvements setters raise change
 * notifications for IsSaveButtonEnabled and IsImproveValid. Both of those re-run validation
 * through the validation helper every time they are read. The email setter checks the format with
 * a regex and stores the result in IsUserEmailValid. OnSubmit stops on a non-empty invalid email
 * and sends the request through Execute. It shows a toast on any error; on success it shows a
 * thank-you alert whose callback closes the dialog and publishes BlurDialogCloseMessage.
 */
using GartaVel.Core.Enums;
using GartaVel.Core.Extensions;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Interfaces;
using GartaVel.Core.Messages;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Providers.Interfaces;
using GartaVel.Core.ValidationAttributes;
using GartaVel.Core.ViewModels.Base;
using MvvmCross.Commands;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace GartaVel.Core.ViewModels.Dialogs
{
    public class RateOverAllQualityAppDialogViewModel : BaseDialogViewModel
    {
        #region Private fields

        private readonly IValidationHelper _validationHelper;
        private readonly IRateUsProvider _rateUsProvider;
        private readonly IUserHelper _userHelper;
        private readonly IAlertService _alertService;
        public IMvxCommand<string> _selectAppRatingCommand;
        private IMvxAsyncCommand _submitCommand;

        #endregion

        #region Ctor

        public RateOverAllQualityAppDialogViewModel(IRateUsProvider rateUsProvider,
            IUserHelper userHelper,
            IAlertService alertService,
            IValidationHelper validationHelper)
        {
            _rateUsProvider = rateUsProvider;
            _userHelper = userHelper;
            _alertService = alertService;
            _validationHelper = validationHelper;
        }
        #endregion

        #region Commands
        public IMvxCommand<string> SelectAppRatingCommand
        {
            get { return _selectAppRatingCommand ?? new MvxCommand<string>(OnSelectAppRating); }
        }

        public IMvxAsyncCommand SubmitCommand
        {
            // Created on the first read and reused afterwards.
            get { return _submitCommand = _submitCommand ?? new MvxAsyncCommand(OnSubmit); }
        }
        #endregion

        #region Properties

        private AppRatingEnum _selectedRating;

        /// <summary>
        /// Enforced through the validation helper in IsSaveButtonEnabled, so a rating of None keeps
        /// saving disabled.
        /// </summary>
        [RequiredAppRating]
        public AppRatingEnum SelectedRating
        {
            get => _selectedRating;
            set
            {
                SetProperty(ref _selectedRating, value);
                // Save state depends on the rating, so bindings are told to re-read it, which
                // re-runs validation.
                RaisePropertyChanged(() => IsSaveButtonEnabled);
            }
        }

        private string _featuresDescription;

        /// <summary>
        /// Has no validation attribute here, so it can stay empty.
        /// </summary>
        public string FeaturesDescription
        {
            get => _featuresDescription;
            set => SetProperty(ref _featuresDescription, value);
        }

        private string _improvementsDescription;

        [RequiredImprovementsDescription]
        public string ImprovementsDescription
        {
            get => _improvementsDescription;
            set
            {
                SetProperty(ref _improvementsDescription, value);
                RaisePropertyChanged(() => IsSaveButtonEnabled);
                // Both dependent properties compute their value in the getter, so raising these
                // notifications is what makes the UI refresh them.
                RaisePropertyChanged(() => IsImproveValid);
            }
        }

        private bool _isImproveValid;

        public bool IsImproveValid
        {
            get
            {
                // Re-validated on every read; the field only keeps the latest result.
                _isImproveValid = _validationHelper.ValidateProperty(ImprovementsDescription, nameof(ImprovementsDescription), this);
                return _isImproveValid;
            }
        }

        private string _userEmail;

        public string UserEmail
        {
            get => _userEmail;
            set
            {
                // The format check runs on the incoming value before it is stored, so
                // IsUserEmailValid is already updated when the email change is raised.
                IsValidEmail(value);
                SetProperty(ref _userEmail, value);
            }
        }

        private bool _isUserEmailValid;

        public bool IsUserEmailValid
        {
            get => _isUserEmailValid;
            set => SetProperty(ref _isUserEmailValid, value);
        }

        private bool _isSaveButtonEnabled;

        public bool IsSaveButtonEnabled
        {
            get
            {
                // Runs full object validation on every read, so this is recomputed whenever a
                // binding asks for it.
                _isSaveButtonEnabled = _validationHelper.Validate(this, true);
                return _isSaveButtonEnabled;
            }
        }
        #endregion

        #region Methods
        private void OnSelectAppRating(string param)
        {
            // The command parameter string is converted with the ToEnum extension; the setter then
            // refreshes the save button state.
            SelectedRating = param.ToEnum<AppRatingEnum>();
        }

        void IsValidEmail(string email)
        {
            IsUserEmailValid = Regex.IsMatch(email, @"^[a-zA-Z0-9]+([-._][a-zA-Z0-9]+)*@([a-zA-Z0-9]+[-]?([-]?[a-zA-Z0-9])+[.])+([a-zA-Z]{2,})$");
        }

        private async Task OnSubmit()
        {
            // The email is optional: an empty value passes, and only a non-empty invalid one
            // blocks submission.
            if (!_isUserEmailValid && !String.IsNullOrEmpty(_userEmail))
            {
                _alertService.ShowAlert("The email should be in the correct format", null, null, "Ok");
                return;
            }

            var request = new RequestSaveAppRating
            {
                AppRating = _selectedRating,
                Email = UserEmail,
                Features = FeaturesDescription,
                Improvements = ImprovementsDescription,
                UserId = _userHelper.UserId
            };

            // HasErrors is set both when the device is offline and when the provider throws, so
            // both cases show the same toast.
            var response = await Execute(() => _rateUsProvider.SaveAppRating(request));

            if (response.HasErrors)
            {
                _alertService.ShowToast("Can’t connect to the GartaVel network");
                return;
            }

            // The dialog stays open until the user confirms the alert; only then is it closed and
            // the blur cleared.
            _alertService.ShowAlert("Thank you for providing your feedback. It helps us improve to provide you a better experience.",
                async delegate
                {
                    await _navigationService.Close(this);
                    _messenger.Publish(new BlurDialogCloseMessage(this));
                }, "Your feedback counts !", "Ok");
        }
        #endregion
    }
}
