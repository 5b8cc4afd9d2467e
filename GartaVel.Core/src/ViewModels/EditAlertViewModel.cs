/*
 * Edits an existing price alert. Prepare copies the passed AlertItemModel into bindable
 * properties, builds the condition list for the symbol and serializes the mapped update request as
 * a baseline. Each change to CompanyName, AlertWhen or AlertPrice re-maps the view model, compares
 * its JSON with that baseline through CheckChanges and runs the validation helper to set
 * SaveEnabled. SaveAlertCommand checks the target against the current price or daily percent,
 * sends the update and closes with the edited model as its result; cancel and back close with
 * null, and back asks first when there are unsaved changes.
 */
namespace GartaVel.Core.ViewModels
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using AutoMapper;
    using GartaVel.Core.Enums;
    using GartaVel.Core.Helpers.Interfaces;
    using GartaVel.Core.Interfaces;
    using GartaVel.Core.Models;
    using GartaVel.Core.Models.Requests;
    using GartaVel.Core.Providers.Interfaces;
    using GartaVel.Core.ValidationAttributes;
    using GartaVel.Core.ViewModels.Base;
    using MvvmCross.Commands;
    using MvvmCross.ViewModels;
    using Newtonsoft.Json;

    /// <summary>
    /// Edit alert view model.
    /// </summary>
    public class EditAlertViewModel : BaseViewModel<AlertItemModel, AlertItemModel>
    {
        private readonly IAlertProvider _alertsProvider;
        private readonly IValidationHelper _validationHelper;
        private readonly IAlertService _alertService;
        private readonly IMapper _mapper;
        private readonly IAlertValidationHelper _alertValidationHelper;

        /// <summary>
        /// JSON of the update request mapped at the end of Prepare; it is null until then, which
        /// makes CheckChanges report no changes during Prepare's own setter calls.
        /// </summary>
        private string _defaultStateRequestModel;
        private bool _currentPriceVisibled;
        private AlertItemModel _alertModel;
        private ObservableCollection<AlertWhenSelectItemModel> _alertWhenTypeSource;
        private AlertWhenSelectItemModel _selectedAlertWhenType;
        private bool _alertPriceEnabled;
        private bool _saveEnabled;
        private string _companyName;
        private long _alertId;
        private AlertWhenType _alertWhen;
        private double _alertPrice;
        /// <summary>
        /// Market figures copied from the passed alert; Price is the current stock price and
        /// Percent is compared against daily percent targets on save.
        /// </summary>
        private double? _price;
        private double? _percent;
        private double? _change;
        private CompanyInfoModel _companyInfo;

        public EditAlertViewModel(
            IAlertProvider alertsProvider,
            IValidationHelper validationHelper,
            IAlertService alertService,
            IMapper mapper,
            IAlertValidationHelper alertValidationHelper)
        {
            _alertsProvider = alertsProvider;
            _validationHelper = validationHelper;
            _alertService = alertService;
            _mapper = mapper;
            _alertValidationHelper = alertValidationHelper;

            AlertPriceEnabled = true;
            CurrentPriceVisibled = true;

            // Holds only the placeholder until Prepare replaces the list with the options for the
            // symbol.
            AlertWhenTypeSource = new ObservableCollection<AlertWhenSelectItemModel>
            {
                new AlertWhenSelectItemModel
                {
                   AlertWhenName = "Select an option",
                },
            };
        }

        /// <summary>
        /// Gets a value indicating whether current price label is visibled or not.
        /// </summary>
        public bool CurrentPriceVisibled
        {
            get => _currentPriceVisibled;
            set => SetProperty(ref _currentPriceVisibled, value);
        }

        /// <summary>
        /// Gets or sets a alert.
        /// </summary>
        public AlertItemModel AlertModel
        {
            get => _alertModel;
            set => SetProperty(ref _alertModel, value);
        }

        /// <summary>
        /// Gets or sets a alert when source.
        /// </summary>
        public ObservableCollection<AlertWhenSelectItemModel> AlertWhenTypeSource
        {
            get => _alertWhenTypeSource;
            set => SetProperty(ref _alertWhenTypeSource, value);
        }

        /// <summary>
        /// Bound to the condition picker; besides storing the choice, it copies TrackingType into
        /// AlertWhen and decides whether the target input is enabled and whether it is reset.
        /// </summary>
        public AlertWhenSelectItemModel SelectedAlertWhenType
        {
            get => _selectedAlertWhenType;
            set
            {
                // Captured before SetProperty so that switching from one condition to another can
                // be told apart from the first selection.
                var oldValue = _selectedAlertWhenType;
                SetProperty(ref _selectedAlertWhenType, value);
                // A null selection, as when ViewAppearing finds no option matching AlertWhen,
                // disables and zeroes the target while AlertWhen keeps its value.
                if (value == null)
                {
                    AlertPriceEnabled = false;
                    AlertPrice = 0;
                    return;
                }
                AlertWhen = value.TrackingType;
                // The placeholder and the 52-week high and low conditions take no target value, so
                // the input is disabled and cleared.
                if (value.TrackingType == AlertWhenType.None
                    || value.TrackingType == AlertWhenType.PriceLessThan52wkLow
                    || value.TrackingType == AlertWhenType.PriceGreaterThan52wkHigh)
                {
                    AlertPriceEnabled = false;
                    AlertPrice = 0;
                    return;
                }

                // The first assignment, from ViewAppearing, and a later one of the same condition
                // must keep the stored or entered price rather than reset it.
                if (oldValue == null || oldValue == value)
                {
                    AlertPriceEnabled = true;
                    return;
                }
                // Switching to a different condition that takes a value clears the old target; for
                // example, moving from "Price falls below" with 120 to "Price rises by %" resets
                // AlertPrice to 0 and then enables the input.
                AlertPrice = 0;
                AlertPriceEnabled = true;
            }
        }

        public bool AlertPriceEnabled
        {
            get => _alertPriceEnabled;
            set => SetProperty(ref _alertPriceEnabled, value);
        }

        public bool SaveEnabled
        {
            get => _saveEnabled;
            set => SetProperty(ref _saveEnabled, value);
        }

        public string CompanyName
        {
            get => _companyName;
            set
            {
                SetProperty(ref _companyName, value);
                // Every edit recomputes SaveEnabled, which needs both a difference from the
                // baseline and a true result from the validation helper over this view model.
                SaveEnabled = CheckChanges() && _validationHelper.Validate(this, true);
            }
        }

        public long AlertId
        {
            get => _alertId;
            set => SetProperty(ref _alertId, value);
        }

        [RequiredAlertWhen]
        public AlertWhenType AlertWhen
        {
            get => _alertWhen;

            set
            {
                SetProperty(ref _alertWhen, value);
                // Because AlertWhen is set from SelectedAlertWhenType, picking a condition reruns
                // the change check on its own.
                SaveEnabled = CheckChanges() && _validationHelper.Validate(this, true);
            }
        }

        /// <summary>
        /// Lists exactly the conditions for which SelectedAlertWhenType enables the target input;
        /// None and the two 52-week conditions are absent.
        /// </summary>
        [RequiredIfAlertWhenEquals(
            nameof(AlertWhen),
            AlertWhenType.PriceLessThan,
            AlertWhenType.PriceGreaterThan,
            AlertWhenType.DailyPricePercentUpBy,
            AlertWhenType.DailyPricePercentDownBy,
            AlertWhenType.PriceUpByPercent,
            AlertWhenType.PriceDownByPercent)]
        public double AlertPrice
        {
            get => _alertPrice;
            set
            {
                // AlertPrice holds either a price or a percent depending on AlertWhen, and
                // SaveAlertCommand chooses which check to run from AlertWhen.
                SetProperty(ref _alertPrice, value);
                SaveEnabled = CheckChanges() && _validationHelper.Validate(this, true);
            }
        }

        public double? Price
        {
            get => _price;
            set => SetProperty(ref _price, value);
        }

        public double? Percent
        {
            get => _percent;
            set => SetProperty(ref _percent, value);
        }

        public double? Change
        {
            get => _change;
            set => SetProperty(ref _change, value);
        }

        public CompanyInfoModel CompanyInfo
        {
            get => _companyInfo;
            set => SetProperty(ref _companyInfo, value);
        }

        /// <summary>
        /// A new command instance is built on every read. The checks run in a fixed order and share
        /// isValid and messageToToast: the price-crossing check for the two price conditions, the
        /// percent check for all four percent conditions, then the daily check against the current
        /// daily Percent, only if the percent check passed.
        /// </summary>
        public IMvxCommand SaveAlertCommand =>
            new MvxAsyncCommand(async () =>
            {
                var isValid = true;
                var messageToToast = string.Empty;
                if (AlertWhen == AlertWhenType.PriceGreaterThan || AlertWhen == AlertWhenType.PriceLessThan)
                {
                    // Compares the target against the current Price, treating a missing price as
                    // 0; on failure the helper supplies the message that is shown.
                    isValid = _alertValidationHelper.ValidatePriceByReachedPriceCriteria(
                        AlertWhen,
                        AlertPrice,
                        Price ?? 0,
                        out messageToToast);
                }

                if (AlertWhen == AlertWhenType.DailyPricePercentDownBy || AlertWhen == AlertWhenType.DailyPricePercentUpBy
                    || AlertWhen == AlertWhenType.PriceUpByPercent || AlertWhen == AlertWhenType.PriceDownByPercent)
                {
                    isValid = _alertValidationHelper.ValidateChangePercent(AlertPrice, out messageToToast);
                }

                // Guarded by isValid so that a failed percent check keeps its message instead of
                // having it overwritten.
                if (isValid && (AlertWhen == AlertWhenType.DailyPricePercentUpBy || AlertWhen == AlertWhenType.DailyPricePercentDownBy))
                {
                    isValid = _alertValidationHelper.ValidateChangePercentByReachedChangePercentCriteria(
                        AlertWhen,
                        AlertPrice,
                        Percent ?? 0,
                        out messageToToast);
                }

                // Conditions with no target, such as the 52-week ones, skip every check and go
                // straight to the update.
                if (!isValid)
                {
                    _alertService.ShowAlert(messageToToast);
                    return;
                }

                // The request is mapped from the current properties, using the same mapping as the
                // baseline.
                var requestModel = _mapper.Map<EditAlertViewModel, RequestUpdateAlertModel>(this);

                var result = await Execute(() => _alertsProvider.UpdateAlert(requestModel));
                // A failed call leaves the page open with its edits, so the user can try again.
                if (result.HasErrors)
                {
                    _alertService.ShowToast("Can’t connect to the GartaVel network");
                    return;
                }

                // The passed model is updated in place only after the server accepts the change,
                // and is returned as the close result so the caller sees the new values.
                AlertModel.Title = CompanyName;
                AlertModel.AlertWhen = AlertWhen;
                AlertModel.AlertPrice = AlertPrice;

                await _navigationService.Close<AlertItemModel>(this, AlertModel);
            });

        /// <summary>
        /// Closes with a null result and no confirmation, unlike BackCommand.
        /// </summary>
        public IMvxCommand CancelAlertCommand =>
            new MvxCommand(() =>
            {
                _navigationService.Close<AlertItemModel>(this, null);
            });

        /// <summary>
        /// Asks before leaving only when CheckChanges finds a difference from the baseline;
        /// ConfirmBackAction is passed as the confirmation callback and closes with null.
        /// </summary>
        public override IMvxCommand BackCommand =>
            new MvxCommand(() =>
            {
                if (CheckChanges())
                {
                    _alertService.ConfirmAlert(
                        "Edit Alert",
                        "Move away from the page now? You will lose the changes you’ve made.",
                        "Continue",
                        "Cancel",
                        ConfirmBackAction);
                    return;
                }

                _navigationService.Close<AlertItemModel>(this, null);
            });

        public override TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// A null parameter leaves every field at its constructor default and stores no baseline,
        /// so CheckChanges stays false and Save stays disabled.
        /// </summary>
        public override void Prepare(AlertItemModel parameter)
        {
            if (parameter == null)
            {
                return;
            }

            // Each of these setters also runs the change check, which returns false because the
            // baseline is not yet stored.
            AlertId = parameter.Id;
            CompanyName = parameter.Title;
            AlertWhen = parameter.AlertWhen;
            AlertPrice = parameter.AlertPrice;
            Percent = parameter.Percent;
            Price = parameter.CurrentStockPrice;
            Change = parameter.StockChange;
            AlertModel = parameter;

            CompanyInfo = new CompanyInfoModel
            {
                Price = Price,
                Change = Change,
                Percent = Percent,
            };

            // Uses the alert title as the symbol that decides which conditions are offered.
            SetAlertWhenTypeSourceBySymbol(CompanyName);

            // Taken last, after every field is set, so the baseline reflects the untouched alert;
            // any later difference in mapped fields counts as a change.
            var model = _mapper.Map<EditAlertViewModel, RequestUpdateAlertModel>(this);
            _defaultStateRequestModel = JsonConvert.SerializeObject(model);
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            Title = "Edit Alert";
            // Selects the option whose TrackingType equals the stored AlertWhen, which syncs the
            // picker. The first assignment keeps the stored price because the previous selection
            // is null. If no option matches, for example a 52-week alert on a symbol with a dot,
            // the selection becomes null and the target is cleared.
            SelectedAlertWhenType = AlertWhenTypeSource.FirstOrDefault(x => x.TrackingType == AlertWhen);
        }

        private void ConfirmBackAction()
        {
            _navigationService.Close<AlertItemModel>(this, null);
        }

        /// <summary>
        /// Returns false until Prepare stores the baseline. After that it compares the JSON of a
        /// freshly mapped request with the baseline, so only fields the mapping copies count, and
        /// restoring the original values turns Save off again.
        /// </summary>
        private bool CheckChanges()
        {
            if (_defaultStateRequestModel == null)
            {
                return false;
            }

            var model = _mapper.Map<EditAlertViewModel, RequestUpdateAlertModel>(this);
            var strModel = JsonConvert.SerializeObject(model);
            return !_defaultStateRequestModel.Equals(strModel);
        }

        private void SetAlertWhenTypeSourceBySymbol(string symbol)
        {
            // A null or empty title leaves only the placeholder, so no condition can be chosen.
            if (string.IsNullOrEmpty(symbol))
            {
                AlertWhenTypeSource = new ObservableCollection<AlertWhenSelectItemModel>
                {
                    new AlertWhenSelectItemModel
                    {
                       AlertWhenName = "Select an option",
                    },
                };
                return;
            }

            // Symbols that contain a dot or start with a caret get six conditions without the two
            // 52-week ones; every other symbol gets all eight, each list headed by the
            // placeholder.
            if (symbol.Contains(".") || symbol.StartsWith("^"))
            {
                AlertWhenTypeSource = new ObservableCollection<AlertWhenSelectItemModel>
                {
                   new AlertWhenSelectItemModel
                   {
                       AlertWhenName = "Select an option",
                   },
                  new AlertWhenSelectItemModel
                 {
                      TrackingType = AlertWhenType.PriceLessThan,
                      AlertWhenName = "Price falls below",
                  }, new AlertWhenSelectItemModel
                   {
                       TrackingType = AlertWhenType.PriceGreaterThan,
                       AlertWhenName = "Price rises above",
                   },
                   new AlertWhenSelectItemModel
                   {
                       TrackingType = AlertWhenType.PriceDownByPercent,
                       AlertWhenName = "Price falls by %",
                   },
                   new AlertWhenSelectItemModel
                   {
                       TrackingType = AlertWhenType.PriceUpByPercent,
                       AlertWhenName = "Price rises by %",
                   },
                   new AlertWhenSelectItemModel
                   {
                       TrackingType = AlertWhenType.DailyPricePercentUpBy,
                       AlertWhenName = "Daily % up by or more",
                   },
                   new AlertWhenSelectItemModel
                   {
                     TrackingType = AlertWhenType.DailyPricePercentDownBy,
                     AlertWhenName = "Daily % down by or more",
                   },
               };
                return;
            }

            AlertWhenTypeSource = new ObservableCollection<AlertWhenSelectItemModel>
            {
               new AlertWhenSelectItemModel
               {
                   AlertWhenName = "Select an option",
               },
              new AlertWhenSelectItemModel
             {
                 TrackingType = AlertWhenType.PriceLessThan,
                 AlertWhenName = "Price falls below",
             }, new AlertWhenSelectItemModel
              {
                  TrackingType = AlertWhenType.PriceGreaterThan,
                  AlertWhenName = "Price rises above",
              },
              new AlertWhenSelectItemModel
              {
                  TrackingType = AlertWhenType.PriceDownByPercent,
                  AlertWhenName = "Price falls by %",
              },
              new AlertWhenSelectItemModel
              {
                  TrackingType = AlertWhenType.PriceUpByPercent,
                  AlertWhenName = "Price rises by %",
              },
            new AlertWhenSelectItemModel
            {
                TrackingType = AlertWhenType.PriceLessThan52wkLow,
                AlertWhenName = "Price falls below 52wk low",
            },
            new AlertWhenSelectItemModel
            {
                TrackingType = AlertWhenType.PriceGreaterThan52wkHigh,
               AlertWhenName = "Price rises above 52wk high",
            },
            new AlertWhenSelectItemModel
            {
                TrackingType = AlertWhenType.DailyPricePercentUpBy,
                AlertWhenName = "Daily % up by or more",
            },
            new AlertWhenSelectItemModel
            {
              TrackingType = AlertWhenType.DailyPricePercentDownBy,
              AlertWhenName = "Daily % down by or more",
            },
        };
        }
    }
}
