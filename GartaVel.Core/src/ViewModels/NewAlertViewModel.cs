/*
 * Drives a form that creates a price alert on a company symbol for the watchlist whose id arrives
 * in Prepare. Typing a company name restarts a one-second timer, and when it fires a search runs
 * and the suggestion list is replaced on the main thread. Picking a suggestion loads a quote and
 * rebuilds the alert conditions offered, based on the symbol's shape. Each change to the name,
 * condition or price revalidates the whole view model to set SaveEnabled. Save runs extra checks,
 * maps the view model into an add-alert request with the quote attached, and closes with the
 * result; Back compares a JSON snapshot taken in Prepare to decide whether to ask before leaving.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using GartaVel.Core.Enums;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Interfaces;
using GartaVel.Core.Models;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Models.ResponseModels;
using GartaVel.Core.Models.Responses;
using GartaVel.Core.NavigateModels.Results;
using GartaVel.Core.Providers;
using GartaVel.Core.Providers.Interfaces;
using GartaVel.Core.ValidationAttributes;
using GartaVel.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using MvvmCross.IoC;
using GartaVel.Core.Messages;

namespace GartaVel.Core.ViewModels
{
    public class NewAlertViewModel : BaseViewModel<long, NavigationResultAddAlertModel>
    {
        #region Fields

        /// <summary>
        /// JSON of the request mapped in Prepare; BackCommand compares against it, so Prepare must
        /// run before Back is used.
        /// </summary>
        private string _defaultStateRequestModel;
        private readonly IAlertProvider _alertsProvider;
        private readonly IAlphaVantageProvider _alphaVantageProvider;
        private readonly IValidationHelper _validationHelper;
        private readonly IAlertService _alertService;
        private readonly IMapper _mapper;
        private readonly IFileCompaniesHelper _fileCompanyService;
        private readonly IAlertValidationHelper _alertValidationHelper;
        /// <summary>
        /// One-shot timer for the search delay, created or rescheduled in SearchCompanyName and
        /// disposed in OnTimerTick, always under _lockobject.
        /// </summary>
        private Timer _timer;
        private readonly object _lockobject;
        /// <summary>
        /// One permit, so overlapping LoadCompaniesName calls run one after another.
        /// </summary>
        private readonly SemaphoreSlim _semaphore;
        /// <summary>
        /// Kept so ViewDisappearing can remove the subscription made in the constructor.
        /// </summary>
        private MvxSubscriptionToken _mvxSubscriptionToken;

        /// <summary>
        /// Last quote from LoadRateInfo; cleared when that load fails, and copied into the
        /// request's SymbolInfo on save when present.
        /// </summary>
        private Company _currentCompanyProviderData;

        private ObservableCollection<SelectCompanyItemModel> _companiesName;
        private ObservableCollection<AlertWhenSelectItemModel> _alertWhenTypeSource;
        private AlertWhenSelectItemModel _selectedAlertWhenType;
        private long _watchlistId;
        private AlertItemModel _alertModel;

        private bool _alertPriceEnabled;
        private bool _alertWhenEnabled;
        private bool _saveEnabled;
        private bool _currentPriceVisibled;
        private bool _changeCurrentPriceVisibled;

        private SelectCompanyItemModel _selectedCompany;
        private string _companyName;
        private AlertWhenType _alertWhen;
        private double _alertPrice;
        private double _price;
        private double? _percent;
        private double? _change;
        private CompanyInfoModel _companyInfo;

        #endregion

        /// <summary>
        /// Replaced by a new task on each company selection and on each reconnect, so it always
        /// tracks the latest quote load.
        /// </summary>
        public MvxNotifyTask LoadRateInfoTask
        {
            get;
            private set;
        }
        
        #region Properties

        /// <summary>
        /// The messenger handler reloads the company list from the file helper only while
        /// CompaniesName is empty, so results already shown are not overwritten;
        /// MvxReference.Strong keeps the handler alive until ViewDisappearing unsubscribes.
        /// </summary>
        public NewAlertViewModel(IAlertProvider alertsProvider, IValidationHelper validationHelper, IAlertService alertService,
            IMapper mapper, IFileCompaniesHelper fileCompanyService, IAlertValidationHelper alertValidationHelper, IAlphaVantageProvider alphaVantageProvider)
        {
            _alertsProvider = alertsProvider;
            _validationHelper = validationHelper;
            _alertService = alertService;
            _mapper = mapper;
            _fileCompanyService = fileCompanyService;
            _alertValidationHelper = alertValidationHelper;
            _alphaVantageProvider = alphaVantageProvider;
            _lockobject = new object();
            _semaphore = new SemaphoreSlim(1, 1);

            _mvxSubscriptionToken = _messenger?.SubscribeOnMainThread<CompaniesListDownloadedMessage>(async v =>
            {
                if (CompaniesName.Any())
                {
                    return;
                }

                await LoadCompaniesName();
            }, MvxReference.Strong);
            ChangeCurrentPriceVisibled = true;

            // CompaniesName is set here so the handler's Any() check has a collection when a
            // message arrives.
            CompaniesName = new ObservableCollection<SelectCompanyItemModel>();
        }

        public ObservableCollection<SelectCompanyItemModel> CompaniesName
        {
            get => _companiesName;
            set => SetProperty(ref _companiesName, value);
        }

        public ObservableCollection<AlertWhenSelectItemModel> AlertWhenTypeSource
        {
            get => _alertWhenTypeSource;
            set => SetProperty(ref _alertWhenTypeSource, value);
        }

        /// <summary>
        /// Every change resets AlertPrice to 0, so a price typed for one condition never carries
        /// over to another.
        /// </summary>
        public AlertWhenSelectItemModel SelectedAlertWhenType
        {
            get => _selectedAlertWhenType;
            set
            {
                SetProperty(ref _selectedAlertWhenType, value);
                // A null selection disables the price but leaves AlertWhen at its previous value.
                if (value == null)
                {
                    AlertPriceEnabled = false;
                    AlertPrice = 0.00;
                    return;
                }
                AlertWhen = value.TrackingType;

                // These three conditions take no value from the user, so the price field is
                // disabled; for example "Price falls below" enables it, while "Price rises above
                // 52wk high" does not.
                if (value.TrackingType == AlertWhenType.None ||
                    value.TrackingType == AlertWhenType.PriceLessThan52wkLow || 
                    value.TrackingType == AlertWhenType.PriceGreaterThan52wkHigh)
                {
                    AlertPriceEnabled = false;
                    AlertPrice = 0.00;
                }
                else
                {
                    AlertPrice = 0.00;
                    AlertPriceEnabled = true;
                }
            }
        }

        public long WatchlistId
        {
            get => _watchlistId;
            set => SetProperty(ref _watchlistId, value);
        }

        /// <summary>
        /// Created on first read, so callers never get null.
        /// </summary>
        public AlertItemModel AlertModel
        {
            get
            {
                _alertModel = _alertModel ?? new AlertItemModel();
                return _alertModel;
            }
            set => SetProperty(ref _alertModel, value);
        }

        public bool AlertPriceEnabled
        {
            get => _alertPriceEnabled;
            set => SetProperty(ref _alertPriceEnabled, value);
        }

        public bool AlertWhenEnabled
        {
            get => _alertWhenEnabled;
            set => SetProperty(ref _alertWhenEnabled, value);
        }

        public bool SaveEnabled
        {
            get => _saveEnabled;
            set => SetProperty(ref _saveEnabled, value);
        }


        public bool CurrentPriceVisibled
        {
            get => _currentPriceVisibled;
            set => SetProperty(ref _currentPriceVisibled, value);
        }

        public bool ChangeCurrentPriceVisibled
        {
            get => _changeCurrentPriceVisibled;
            set => SetProperty(ref _changeCurrentPriceVisibled, value);
        }

        /// <summary>
        /// A non-null selection starts a quote load for its symbol; OnSelectCompany then updates
        /// the name field, and clearing the selection hides the current price.
        /// </summary>
        public SelectCompanyItemModel SelectedCompany
        {
            get => _selectedCompany;
            set
            {
                SetProperty(ref _selectedCompany, value);
                if (value != null)
                {
                    LoadRateInfoTask = MvxNotifyTask.Create(LoadRateInfo(value.Symbol));
                }
                OnSelectCompany(value?.ToString());
            }
        }

        /// <summary>
        /// Checked by _validationHelper.Validate along with the other validation attributes.
        /// </summary>
        [Required]
        public string CompanyName
        {
            get => _companyName;
            set
            {
                SetProperty(ref _companyName, value);
                // Each keystroke restarts the search delay on a pool thread; the search itself
                // runs later from the timer.
                _ = Task.Run(() => SearchCompanyName());

                SaveEnabled = _validationHelper.Validate(this, true);

                // With no text or no selected company there is no quote to match, so the current
                // price is hidden.
                if (string.IsNullOrEmpty(value) || SelectedCompany == null)
                {
                    CurrentPriceVisibled = false;
                    return;
                }

                if (!SelectedCompany.ToString().Equals(value))
                {
                    CurrentPriceVisibled = false;
                }


                // When the text no longer matches the selected company's ToString(), the first
                // item of the current list (the placeholder, with no TrackingType set) is selected
                // and conditions are disabled; when it matches, the selection is cleared and
                // conditions are enabled.
                SelectedAlertWhenType = !SelectedCompany.ToString().Equals(value) ? AlertWhenTypeSource.FirstOrDefault() : null;
                AlertWhenEnabled = SelectedCompany.ToString().Equals(value);

                // The list is rebuilt after the selection above, so that selection refers to an
                // item of the previous list.
                SetAlertWhenTypeSourceBySymbol(SelectedCompany.Symbol);
            }
        }

        [RequiredAlertWhen]
        public AlertWhenType AlertWhen
        {
            get => _alertWhen;
            set
            {
                SetProperty(ref _alertWhen, value);
                SaveEnabled = _validationHelper.Validate(this, true);
            }
        }

        /// <summary>
        /// Required only for the listed conditions; depending on AlertWhen it holds a target price
        /// or a percent.
        /// </summary>
        [RequiredIfAlertWhenEquals("AlertWhen", AlertWhenType.PriceLessThan, AlertWhenType.PriceGreaterThan, AlertWhenType.DailyPricePercentUpBy, AlertWhenType.DailyPricePercentDownBy, AlertWhenType.PriceUpByPercent, AlertWhenType.PriceDownByPercent)]
        public double AlertPrice
        {
            get => _alertPrice;
            set
            {
                SetProperty(ref _alertPrice, value);
                SaveEnabled = _validationHelper.Validate(this, true);
            }
        }

        public double Price
        {
            get => _price;
            set => SetProperty(ref _price, value);
        }

        public double? Percent
        {
            get => _percent;
            set
            {
                SetProperty(ref _percent, value);
                // ChangeCurrentPriceVisibled follows whichever of Percent or Change was set last;
                // null hides the change display.
                ChangeCurrentPriceVisibled = value.HasValue;
            }
        }

        public double? Change
        {
            get => _change;
            set
            {
                SetProperty(ref _change, value);
                ChangeCurrentPriceVisibled = value.HasValue;
            }
        }

        public CompanyInfoModel CompanyInfo
        {
            get => _companyInfo;
            set => SetProperty(ref _companyInfo, value);
        }

        #endregion

        #region Commands

        /// <summary>
        /// The getter builds a new command on every read.
        /// </summary>
        public IMvxCommand SaveNewAlertCommand => new MvxAsyncCommand(async () =>
        {
            try
            {
                var validationIsSuccess = true;
                var message = string.Empty;

                // Price targets are checked against the current Price.
                if (AlertWhen == AlertWhenType.PriceGreaterThan || AlertWhen == AlertWhenType.PriceLessThan)
                {
                    validationIsSuccess = _alertValidationHelper.ValidatePriceByReachedPriceCriteria(AlertWhen, AlertPrice, Price, out message);
                }

                // Percent conditions are checked on the entered value alone; each branch sets
                // message only for its own case, since the two sets of conditions do not overlap.
                if (AlertWhen == AlertWhenType.DailyPricePercentDownBy || AlertWhen == AlertWhenType.DailyPricePercentUpBy ||
                AlertWhen == AlertWhenType.PriceUpByPercent || AlertWhen == AlertWhenType.PriceDownByPercent)
                {
                    validationIsSuccess = _alertValidationHelper.ValidateChangePercent(AlertPrice, out message);
                }

                // The daily check runs only after the basic percent check passed, so its message
                // does not replace an earlier failure.
                if (validationIsSuccess)
                {
                    if (AlertWhen == AlertWhenType.DailyPricePercentUpBy || AlertWhen == AlertWhenType.DailyPricePercentDownBy)
                    {
                        // A missing Percent counts as 0.00 in this comparison.
                        validationIsSuccess = _alertValidationHelper.ValidateChangePercentByReachedChangePercentCriteria(AlertWhen, AlertPrice, Percent ?? 0.00, out message);
                    }
                }

                if (!validationIsSuccess)
                {
                    _alertService.ShowAlert(message, null, null, "Ok");
                    return;
                }

                // Set only after validation; the finally block clears it on every exit, including
                // the early validation return.
                IsBusy = true;

                var requestModel = _mapper.Map<NewAlertViewModel, RequestAddAlertModel>(this);
                // The request's CompanyName carries the symbol, not the display name, and
                // SelectedCompany must be set here or this line throws.
                requestModel.CompanyName = SelectedCompany.Symbol;
                // SymbolInfo is attached only when the last quote load succeeded; its values are
                // the quote's own fields, not the parsed doubles.
                if (_currentCompanyProviderData != null)
                {
                    requestModel.SymbolInfo = new SymbolInfoModel
                    {
                        Change = _currentCompanyProviderData.GetChange,
                        ChangePercent = _currentCompanyProviderData.GetChangePercent,
                        High = _currentCompanyProviderData.GetHigh,
                        Low = _currentCompanyProviderData.GetLow,
                        Symbol = _currentCompanyProviderData.GetSymbol,
                        Open = _currentCompanyProviderData.GetOpen,
                        PreviousClose = _currentCompanyProviderData.GetClose,
                        Price = _currentCompanyProviderData.GetPrice,
                        Volume = _currentCompanyProviderData.GetVolume,
                        Name = SelectedCompany.Name,
                    };
                }

                ServiceResponseModel<ResponseAddAlertModel> result = await Execute(() => _alertsProvider.AddAlert(requestModel));
                // On a failed call the page stays open and the user sees a toast.
                if (result.HasErrors)
                {
                    _alertService.ShowToast("Can’t connect to the GartaVel network");
                    return;
                }

                // The caller gets the new alert and the updated alert and triggered-alert counts
                // through the close result.
                var resultAlert = new NavigationResultAddAlertModel();
                var alertItemModel = new AlertItemModel(result.Object);
                resultAlert.Alert = alertItemModel;
                resultAlert.AlertsCount = result.Object.AlertsCount;
                resultAlert.TriggeredAlertsCount = result.Object.TriggeredAlertsCount;
                await _navigationService.Close<NavigationResultAddAlertModel>(this, resultAlert);
            }
            finally
            {
                IsBusy = false;
            }

        });

        public IMvxCommand CancelNewAlertCommand => new MvxCommand(() =>
        {
            // Closes with a null result, so the caller sees no new alert.
            _navigationService.Close<NavigationResultAddAlertModel>(this, null);
        });

        public override IMvxCommand BackCommand => new MvxCommand(() =>
        {
            // Serialized the same way as in Prepare, so an untouched form yields the same string
            // and closes without asking.
            var newAlertModel = JsonConvert.SerializeObject(_mapper.Map<NewAlertViewModel, RequestAddAlertModel>(this));
            if (_defaultStateRequestModel.Equals(newAlertModel))
            {
                _navigationService.Close<NavigationResultAddAlertModel>(this, null);
                return;
            }

            // ConfirmBackAction closes with a null result only if the user confirms.
            _alertService.ConfirmAlert(
                "New Alert",
                "Move away from the page now? You will lose the changes you’ve made.",
                "Continue",
                "Cancel",
                ConfirmBackAction);
        });
        
        #endregion

        public override TaskCompletionSource<object> CloseCompletionSource
        {
            get;
            set;
        }

        /// <summary>
        /// The snapshot is taken after WatchlistId is set, so the id alone never counts as an
        /// unsaved change.
        /// </summary>
        public override void Prepare(long parameter)
        {
            WatchlistId = parameter;

            var requestModel = _mapper.Map<NewAlertViewModel, RequestAddAlertModel>(this);
            _defaultStateRequestModel = JsonConvert.SerializeObject(requestModel);
        }

        public override async Task Initialize()
        {
            await base.Initialize();
        }

        /// <summary>
        /// Each time the view appears, the condition list is reset to the placeholder alone until a
        /// company is chosen.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();

            Title = "New Alert";
            AlertWhenTypeSource = new ObservableCollection<AlertWhenSelectItemModel>
            {
                new AlertWhenSelectItemModel
                {
                    AlertWhenName = "Select an option",
                }
            };
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            // The subscription is made only in the constructor, so after this no download message
            // reloads the list.
            _messenger?.Unsubscribe<CompaniesListDownloadedMessage>(_mvxSubscriptionToken);
        }

        /// <summary>
        /// On reconnect the quote for the current selection is loaded again; losing the connection
        /// or having no symbol does nothing.
        /// </summary>
        protected override void OnNetworkConnectChanged(bool IsConnected)
        {
            base.OnNetworkConnectChanged(IsConnected);
            if (!IsConnected)
            {
                return;
            }

            if (SelectedCompany?.Symbol == null)
            {
                return;
            }

            LoadRateInfoTask = MvxNotifyTask.Create(LoadRateInfo(SelectedCompany.Symbol));
        }

        /// <summary>
        /// Runs under the semaphore with IsBusy set; a null result leaves the current list in
        /// place.
        /// </summary>
        private async Task LoadCompaniesName()
        {
            await _semaphore.WaitAsync();
            try
            {
                IsBusy = true;
                var companies = await _fileCompanyService.GetAllComnpaniesName();

                if (companies != null)
                {
                    CompaniesName = new ObservableCollection<SelectCompanyItemModel>(companies);
                }
            }
            finally
            {
                IsBusy = false;
                _semaphore.Release();
            }
        }

        private void ConfirmBackAction()
        {
            _navigationService.Close<NavigationResultAddAlertModel>(this, null);
        }

        /// <summary>
        /// Loads the quote for a symbol through Execute from the base class.
        /// </summary>
        private async Task LoadRateInfo(string symbol)
        {
            var response = await Execute(() => _alphaVantageProvider.GetCompanyDataBySymbol(symbol));

            // On failure the shown values are reset to zero and the stored quote is dropped, so
            // Save sends no SymbolInfo.
            if (response.HasErrors)
            {
                _alertService.ShowToast("Can’t connect to the GartaVel network");
                CurrentPriceVisibled = false;
                Percent = 0.00;
                Price = 0.00;
                Change = 0.00;
                CompanyInfo = null;
                _currentCompanyProviderData = null;
                return;
            }

            // A response with no quote leaves the previous values and quote in place.
            if (response.Object == null || response.Object.Quote == null)
            {
                return;
            }

            _currentCompanyProviderData = response.Object.Quote;

            // The quote values are strings parsed with the invariant culture and NumberStyles.Any,
            // so "1,234.50" becomes 1234.5 on any device locale.
            var isPriceParsed = double.TryParse(response.Object.Quote.GetPrice, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var priceValue);
            var isPercentParsed = double.TryParse(response.Object.Quote.GetChangePercent, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var percentValue);
            var isChangeParsed = double.TryParse(response.Object.Quote.GetChange, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var changeValue);

            // A field that fails to parse keeps its previous value rather than becoming 0.
            if (isPriceParsed)
            {
                Price = priceValue;
            }

            if (isPercentParsed)
            {
                Percent = percentValue;
            }

            if (isChangeParsed)
            {
                Change = changeValue;
            }

            // Built from the properties after parsing, so it mixes new and kept values when some
            // fields failed to parse.
            CompanyInfo = new CompanyInfoModel
            {
                Price = Price,
                Change = Change,
                Percent = Percent,
            };

            CurrentPriceVisibled = true;
        }

        /// <summary>
        /// Builds one of three condition lists from the symbol's shape, each starting with the
        /// placeholder.
        /// </summary>
        private void SetAlertWhenTypeSourceBySymbol(string symbol)
        {
            // With no symbol only the placeholder is offered.
            if (string.IsNullOrEmpty(symbol))
            {
                AlertWhenTypeSource = new ObservableCollection<AlertWhenSelectItemModel>
                {
                    new AlertWhenSelectItemModel
                    {
                        AlertWhenName = "Select an option",
                    }
                };
                return;
            }

            // A symbol containing "." or starting with "^" (for example "^ABC") gets six
            // conditions, without the two 52-week ones.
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
                    },
                    new AlertWhenSelectItemModel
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
                    }
                };
                return;
            }

            // Any other symbol gets all eight conditions.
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
                },
                new AlertWhenSelectItemModel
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
                }
            };
        }

        /// <summary>
        /// Delays the search: the first call starts a one-shot timer (period zero, so it does not
        /// repeat) and later calls push its due time back a second. Keystrokes at 0s, 0.4s and 0.9s
        /// lead to one search at 1.9s.
        /// </summary>
        private async void SearchCompanyName()
        {
            lock (_lockobject)
            {
                if (_timer == null)
                {
                    _timer = new Timer(OnTimerTick, null, TimeSpan.FromSeconds(1), TimeSpan.Zero);
                }
                else
                {
                    _timer.Change(TimeSpan.FromSeconds(1), TimeSpan.Zero);
                }
            }
        }

        /// <summary>
        /// Runs on a pool thread; disposing the timer and setting it to null under the lock makes
        /// the next keystroke create a fresh one.
        /// </summary>
        private async void OnTimerTick(object state)
        {
            lock (_lockobject)
            {
                _timer.Dispose();
                _timer = null;
                // OnSearch runs synchronously only until its first await, so the lock is held just
                // that long.
                OnSearch();
            }
        }

        private async void OnSearch()
        {
            // Reads CompanyName when the timer fires, so the search uses the latest text.
            var result = await Execute(() => _alphaVantageProvider.GetCompaniesByQuery(CompanyName));
            if (result.HasErrors)
            {
                // The toast is shown on the main thread because this code runs off it.
                InvokeOnMainThread(() =>
                {
                    _alertService.ShowToast("Can’t connect to the GartaVel network");
                });

                return;
            }

            // The collection is replaced, not just cleared, so bindings to CompaniesName receive a
            // new instance. The search ends on a pool thread, so the bound list changes on the main
            // thread.
            var resultSource = _mapper.Map<System.Collections.Generic.IEnumerable<CompanySearchModel>, System.Collections.Generic.IEnumerable<SelectCompanyItemModel>>(result.Object.Companies).ToList();
            InvokeOnMainThread(() =>
            {
                this.CompaniesName.Clear();
                CompaniesName = new ObservableCollection<SelectCompanyItemModel>(resultSource);
            });
        }

        /// <summary>
        /// Writes the backing field and raises the change itself, so the displayed name follows the
        /// selection without starting a search.
        /// </summary>
        private void OnSelectCompany(string company)
        {
            SetProperty(ref _companyName, company);
            RaisePropertyChanged(() => CompanyName);
            SaveEnabled = _validationHelper.Validate(this, true);

            if (string.IsNullOrEmpty(company) || SelectedCompany == null)
            {
                CurrentPriceVisibled = false;
                return;
            }

            // company is SelectedCompany's ToString() whenever it is non-null, so from here the
            // text matches, conditions are enabled and the condition selection is cleared.
            if (!SelectedCompany.ToString().Equals(company))
            {
                CurrentPriceVisibled = false;
            }


            SelectedAlertWhenType = !SelectedCompany.ToString().Equals(company) ? AlertWhenTypeSource.FirstOrDefault() : null;
            AlertWhenEnabled = SelectedCompany.ToString().Equals(company);

            // Rebuilds the condition list for the chosen symbol after the selection has been
            // cleared.
            SetAlertWhenTypeSourceBySymbol(SelectedCompany.Symbol);
        }

    }
}
