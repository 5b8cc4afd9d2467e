/*
 * Collects a feedback message. The user picks a type through a command parameter, types a
 * description and an optional email, and the submit command sends them with the current user id.
 * The email is checked against a pattern on every set, and IsSaveButtonEnabled reruns the
 * validation helper on each read, with the description and email setters raising its change
 * notification. On success, a thank-you alert's callback navigates to the watchlists and closes
 * this page; a failure shows a toast and keeps the page open.
 */
namespace GartaVel.Core.ViewModels
{
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using GartaVel.Core.Enums;
    using GartaVel.Core.Extensions;
    using GartaVel.Core.Helpers.Interfaces;
    using GartaVel.Core.Interfaces;
    using GartaVel.Core.Models.Requests;
    using GartaVel.Core.Providers.Interfaces;
    using GartaVel.Core.ValidationAttributes;
    using GartaVel.Core.ViewModels.Base;
    using MvvmCross.Commands;
    using MvvmCross.ViewModels;

    public class FeedBackViewModel : BaseViewModel
    {
        private readonly IValidationHelper _validationHelper;
        private readonly IUserHelper _userHelper;
        private readonly IFeedbackProvider _feedbackProvider;
        private readonly IAlertService _alertService;
        private FeedBackType _selectedType;
        public IMvxCommand<string> _selectFeebBackTypeCommand;
        private IMvxAsyncCommand _submitCommand;
        private string _feedbackDescription;
        private bool _isSaveButtonEnabled;
        private string _userEmail;
        private bool _isUserEmailValid;

        public FeedBackViewModel(
            IValidationHelper validationHelper,
            IUserHelper userHelper,
            IFeedbackProvider feedbackProvider,
            IAlertService alertService)
        {
            Title = "Your feedback";

            _validationHelper = validationHelper;
            _userHelper = userHelper;
            _feedbackProvider = feedbackProvider;
            _alertService = alertService;

            // Report is the type preselected when the page opens.
            SelectedType = FeedBackType.Report;
        }

        /// <summary>
        /// Each type label comes in two forms, one broken with an HTML line break tag and one with
        /// a newline.
        /// </summary>
        public string ReportABugHtmlFormattedTitle => "Report<br />a bug";

        public string RequestAFeatureHtmlFormattedTitle => "Request<br />a feature";

        public string GeneralRequestHtmlFormattedTitle => "General<br />feedback";

        public string ReportABugTitle => "Report \na bug";

        public string RequestAFeatureTitle => "Request \na feature";

        public string GeneralRequestTitle => "General \nfeedback";

        [RequiredFeedBackType]
        public FeedBackType SelectedType
        {
            get => _selectedType;
            set => SetProperty(ref _selectedType, value);
        }

        public IMvxCommand<string> SelectFeebBackTypeCommand =>
           _selectFeebBackTypeCommand ?? new
               MvxCommand<string>(OnSelectFeedbackType);

        public IMvxAsyncCommand SubmitCommand => _submitCommand
            ?? (_submitCommand = new MvxAsyncCommand(OnSubmit, null));

        [RequiredFeedBackDescription]
        public string FeedBackDescription
        {
            get => _feedbackDescription;
            set
            {
                SetProperty(ref _feedbackDescription, value);
                RaisePropertyChanged(() => IsSaveButtonEnabled);
            }
        }

        /// <summary>
        /// Computed on read: the validation helper runs over the whole view model each time a
        /// binding asks, and the result is also kept in the backing field.
        /// </summary>
        public bool IsSaveButtonEnabled
        {
            get
            {
                _isSaveButtonEnabled = _validationHelper.Validate(this, true);
                return _isSaveButtonEnabled;
            }
        }

        public string UserEmail
        {
            get => _userEmail;

            set
            {
                // IsUserEmailValid is updated from the incoming value before the field is stored;
                // a null, empty or whitespace value is marked invalid.
                IsValidEmail(value);
                SetProperty(ref _userEmail, value);
                RaisePropertyChanged(() => IsSaveButtonEnabled);
            }
        }

        public bool IsUserEmailValid
        {
            get => _isUserEmailValid;
            set => SetProperty(ref _isUserEmailValid, value);
        }

        private void OnSelectFeedbackType(string param)
        {
            SelectedType = param.ToEnum<FeedBackType>();
        }

        private void IsValidEmail(string email)
        {
            var isValid = !string.IsNullOrWhiteSpace(email)
                && Regex.IsMatch(email, @"^[a-zA-Z0-9]+([-._][a-zA-Z0-9]+)*@([a-zA-Z0-9]+[-]?([-]?[a-zA-Z0-9])+[.])+([a-zA-Z]{2,})$");

            IsUserEmailValid = isValid;
        }

        private async Task OnSubmit()
        {
            // An empty email is allowed and sent as is; only a non-empty invalid email blocks
            // submission.
            if (!_isUserEmailValid && !string.IsNullOrEmpty(_userEmail))
            {
                _alertService.ShowAlert("The email should be in the correct format");
                return;
            }

            var request = new RequestAddFeedback
            {
                Type = _selectedType,
                Details = _feedbackDescription,
                Email = UserEmail,
                UserId = _userHelper.UserId,
            };

            var result = await this.Execute(
                () => _feedbackProvider.AddFeedback(request));

            // Both a transport failure and an error flag on the returned object count as failure;
            // a null object with no transport error counts as success.
            if (result.HasErrors || (result.Object != null && result.Object.HasError))
            {
                _alertService.ShowToast("Can’t connect to the GartaVel network");
                return;
            }

            // Both the navigation and the close run inside the alert callback, so they happen only
            // when the alert reports back, and the navigation comes first.
            _alertService.ShowAlert(
                "Thank you for providing your feedback. It helps us improve to provide you a better experience.",
                async (data) =>
                {
                    await _navigationService.Navigate<WatchlistsViewModel>();
                    await _navigationService.Close(this);
                }, "Your feedback counts !");
        }
    }
}
