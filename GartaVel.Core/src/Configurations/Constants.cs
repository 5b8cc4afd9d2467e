/*
 * Collects the app's fixed strings and numbers: identifier strings for keys and flags, user-facing
 * titles and messages, input validation regexes, Google OAuth settings per platform, menu titles
 * with icon names, and chart colors in a nested class. Almost all are const, which C# copies into
 * each calling assembly at compile time, so a changed value reaches callers only once they are
 * rebuilt. The two URL properties are computed instead, on every read.
 */
namespace GartaVel.Core.Configurations
{
    public static class Constants
    {
        /// <summary>
        /// Identifier strings, not display text: any lookup keyed by one of these only finds
        /// entries written under the identical string, so editing a value breaks matches with the
        /// old one.
        /// </summary>
        public const string CurrentUser = "CurrentUser";

        public const string OneSignalDeviceKey = "OneSignalDeviceKey";

        public const string IsSubscribe = "IsSubscribe";

        public const string ViewedInAppMessagesKey = "ViewedInAppMessages";

        public const string FileNameCompanyNames = "CompanyNames.txt";

        #region CheckWatchlistTitles

        public const string WatchlistExists = "A watchlist with the same name already exists";

        public const string SureWantToDeleteAlert = "Sure you want to delete this alert?";

        public const string YouWillLoseTheChanges = "Move away from the page now? You will lose the changes you’ve made.";

        #endregion

        #region CheckCreateAlertTitles
        public const string TitleDeleteAlert = "Delete Alert";

        public const string TitleEditAlert = "Edit Alert";

        public const string TitleNewAlert = "New Alert";

        public const string TitleDeleteWatchlist = "Delete Watchlist";

        public const string TitleWatchlist = "Watchlists";

        public const string TitleCreateWatchlist = "Create Watchlist";

        public const string TitleEditWatchlist = "Edit watchlist";

        public const string TitleTriggeredAlerts = "Triggered Alerts";

        public const string EnterANameToContinue = "Enter a name to continue";

        public const string EmailNotValidError = "The email should be in the correct format";

        public const string ThankYouForFeedbackTitle = "Your feedback counts !";

        public const string ThankYouForFeedbackMessage = "Thank you for providing your feedback. It helps us improve to provide you a better experience.";

        public const string AlertANameCanContain = "A name can only contain digits and/or alphabets";

        public const string TitleContinue = "Continue";

        public const string TitleCancel = "Cancel";
        #endregion

        #region ApiErrorMessages

        public const string SomethingWentWrongText = "Something went wrong";

        public const string ParseErrorMessage = "Data isn't corrected";

        public const string LoadingDatas = "Loading...";

        public const string RefreshError = "Refresh Error";

        #endregion

        public const string ListHasBeenUpdated = "The list has been updated";

        public const string PriceReachedError = "The price you are trying to set has already reached";

        public const string ChangePercentReachedError = "The value you are trying to set has already reached";

        public const string InvalidPricePercentError = "Please enter a value between 0.01 to 100";


        /// <summary>
        /// Matches any run, even an empty one, of whitespace, ASCII letters, digits, colons and
        /// hyphens: 'Tech: Q1-list' matches, while 'A&amp;B' fails on the ampersand.
        /// </summary>
        public const string WatchlistNamePattern = @"^[\sA-Za-z0-9:-]*$";

        public const string EmailPattern = @"^[a-zA-Z0-9]+([-._]?[a-zA-Z0-9]+)*@[a-z0-9]+[-]?([-]?[a-z0-9])+[.]([a-z]{2,4})$";

        /// <summary>
        /// One to seven integer digits, then optionally a single separator from the bracketed class
        /// and up to two decimals: '1234567.89' and '12.' match, while '12345678', '1.234' and '.5'
        /// fail.
        /// </summary>
        public const string DECIMAL_REGULAR_EXPRESSION = @"^((\d{1,7})|(\d{1,7}[.|,]{1}\d{0,2})){1}$";

        /// <summary>
        /// Three alternatives: exactly '100'; '100' plus a separator and up to two zeros, as in
        /// '100.00'; or up to two digits with an optional separator and up to two decimals, as in
        /// '99.99' or '.5'. So '100.5' and '150' fail, and the empty string passes.
        /// </summary>
        public const string DECIMAL_PERCENT_REGULAR_EXPRESSION = @"^100$|^100[.|,]{1}[0]{0,2}$|^((\d{0,2})|(\d{0,2}[.|,]{1}\d{0,2})){1}$";

        /// <summary>
        /// Like the decimal expression above but with zero to seven integer digits, so the empty
        /// string, '.' and '.5' also match.
        /// </summary>
        public const string DECIMAL_NOT_STRICT_REGULAR_EXPRESSION = @"^((\d{0,7})|(\d{0,7}[.|,]{1}\d{0,2})){1}$";

        public const string CanNotConnectToThePromptNetwork = "Can’t connect to the GartaVel network";

        /// <summary>
        /// Labels named after the SortTypeAlertItemsEnum members; the two variance orders are shown
        /// to users as completion.
        /// </summary>
        public const string SortAlphabeticalAlert = "Name: A - Z";

        public const string SortReverseAlphabeticalAlert = "Name: Z - A";

        public const string SortHigth_LowVarianceAlert = "Completion: High - Low";

        public const string SortLow_HigthVarianceAlert = "Completion: Low - High";

        /// <summary>
        /// The Android and iOS pairs fit the clientId and redirectUri parameters of
        /// IGoogleAuthenticatorService.GetAuthenticator; the scope and the three endpoint URLs
        /// below serve both platforms.
        /// </summary>
        public const string GoogleClientIdOnAndroid = "YOUR_GOOGLE_ANDROID_CLIENT_ID.apps.googleusercontent.com";

        public const string GoogleClientIdOnIOS = "YOUR_GOOGLE_IOS_CLIENT_ID.apps.googleusercontent.com";

        public const string Scope = "email";

        public const string RedirectUrlonAndroid = "YOUR_ANDROID_APP_ID:/oauth2redirect";

        public const string RedirectUrlonIOS = "com.googleusercontent.apps.YOUR_GOOGLE_IOS_CLIENT_ID:/oauth2redirect";

        public const string AuthorizeUrl = "https://accounts.google.com/o/oauth2/v2/auth";

        public const string AccessTokenUrl = "https://www.googleapis.com/oauth2/v4/token";

        public const string UserInfoUrl = "https://www.googleapis.com/oauth2/v2/userinfo";

        public const string TitileConnectWithGoogle = "Connect with Google";

        public const string IsLoggedIn = "IsLoggedIn";

        public const string IsNotFirstStart = "IsFirstStart";

        public const string IsLoginRequestInvoked = "IsLoginRequestInvoked";

        public const string IsAndroidBackgroundMode = "IsAndroidBackgroundMode";

        public const double DurationFadeAnimationIOS = 0.6;

        /// <summary>
        /// Colors are '#rrggbb' hex strings for the filled part of an active chart, the filled part
        /// of a triggered one, and the empty part.
        /// </summary>
        public static class Charts
        {
            public const string FilledActiveChartPartColor = "#f9b115";

            public const string FilledTriggeredChartPartColor = "#7f7f7f";

            public const string EmptyChartPartColor = "#eeeeee";

            public const float ChartHoleRadius = 0.77f;
        }

        /// <summary>
        /// Same text as TermsAndConditionsTitle; likewise PrivacyPolicyIcon equals
        /// TermsAndConditionsIcon and HelpIcon equals ShowTutorialAgainIcon. They are separate
        /// constants, so changing one leaves its twin as is.
        /// </summary>
        public const string TermsAndConditions = "Terms & Conditions";

        public const string AppLinkInAppleStore = "https://itunes.apple.com/app/idYOUR_APPLE_APP_ID";

        public const string AppLinkInGoogleStore = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_APP_ID";

        /// <summary>
        /// Titles pair by name with the Icon constants below, such as HomeTitle with HomeIcon;
        /// ShowShareTitle pairs with ShareIcon.
        /// </summary>
        public const string HomeTitle = "Home";

        public const string SubscriptionTitle = "Subscription";

        public const string FeedbackTitle = "Your feedback";

        public const string RateUsTitle = "Rate Us";

        public const string LegalandPrivacyTitle = "Legal and Privacy";

        public const string PrivacyPolicyTitle = "Privacy Policy";

        public const string TermsAndConditionsTitle = "Terms & Conditions";

        public const string SignUpTitle = "Sign Up";

        public const string SignOutTitle = "Sign Out";

        public const string DeleteAccountTitle = "Delete account";

        public const string HelpTitle = "Help";

        public const string ShowTutorialAgainTitle = "Show Tutorial";

        public const string ShowShareTitle = "Share";

        public const string HomeIcon = "icon_home";

        public const string SubscriptionIcon = "icon_subscription";

        public const string FeedbackIcon = "icon_feedback";

        public const string RateUsIcon = "icon_rate_us";

        public const string LegalandPrivacyIcon = "icon_legal_privacy";

        public const string PrivacyPolicyIcon = "icon_legal_privacy_details";

        public const string TermsAndConditionsIcon = "icon_legal_privacy_details";

        public const string SignUpIcon = "icon_sign_up";

        public const string SignOutIcon = "icon_sign_out";

        public const string DeleteAccountIcon = "icon_delete_account";

        public const string HelpIcon = "icon_help_grey";

        public const string ShowTutorialAgainIcon = "icon_help_grey";

        public const string ShareIcon = "icon_share";

        public const string DefaultUserName = "No username"; 

        public const string DefaultUserEmail = "no email";

        /// <summary>
        /// A property, not a const: each read appends '/TermsAndConditions' to
        /// ApiEndpoints.ApiEndpoint, and PrivacyPolicyUrl does the same with '/PrivacyPolicy'.
        /// </summary>
        public static string TermsAndConditionsUrl
        {
            get => $"{ApiEndpoints.ApiEndpoint}/TermsAndConditions";
        }

        public static string PrivacyPolicyUrl
        {
            get => $"{ApiEndpoints.ApiEndpoint}/PrivacyPolicy";
        }

        public const string ShareTheAppTextMessage = "GartaVel is a real-time alerting app that automatically notifies stock price targets set by you. Download it for free for iOS and Android at https://stockalertsapp.example";

        public const string EnjoyingDialogOkText = "Yes";

        public const string EnjoyingDialogCancelText = "Not really";

        public const string EnjoyingDialogDescription = "Enjoying GartaVel?";

        public const string FeedBackDialogOkText = "Ok, sure";

        public const string FeedBackDialogCancelText = "No, thank you";

        public const string FeedBackDialogDescription = "Do you want to leave a feedback?";

        public const string RatingOnGooglePlayDialogOkText = "Ok, sure";

        public const string RatingOnGooglePlayDialogCancelText = "No, thank you";

        /// <summary>
        /// The description stops before a store name; AppStoreName and GooglePlayName hold the two
        /// candidates.
        /// </summary>
        public const string RatingOnGooglePlayDialogDescription = "How about rating us on";

        public const string AppStoreName = "App Store";

        public const string GooglePlayName = "Google Play";

        public const string ShowedRateUsPopupWhenFirstTimeAlertTriggered = "ShowedRateUsPopupWhenFirstTimeAlertTriggered";

        public const string FeedBackPlaceHolder = "Enter details..";

        public const string UserIdentifierForDevice = "UserIdentifierForDevice";

        /// <summary>
        /// Each feedback label exists twice with the same words: broken with '\n' for plain text
        /// and with '&lt;br /&gt;' for HTML.
        /// </summary>
        public const string ButtonReportABugText = "Report \na bug";

        public const string ButtonRequestAFeatureText = "Request \na feature";

        public const string ButtonGeneralRequestText = "General \nfeedback";

        public const string ButtonReportABugHtmlFormattedText = "Report<br />a bug";

        public const string ButtonRequestAFeatureHtmlFormattedText = "Request<br />a feature";

        public const string ButtonGeneralRequestHtmlFormattedText = "General<br />feedback";

        public const int MAX_SEARCH_RESULTS_COUNT = 20;
    }
}
