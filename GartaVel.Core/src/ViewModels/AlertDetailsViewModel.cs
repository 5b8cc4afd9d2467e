/*
 * Shows one watchlist's alerts as a paged list and keeps it in step with the server. Every fetch
 * goes through GetAlerts, which calls the alert provider through Execute, maps the response to
 * AlertItemModel rows and points each row's delete, edit and chart callbacks back at this class.
 * Prepare reads the navigation parameter and the stored watchlist settings, then starts the first
 * load. ViewAppearing hooks collection changes and refresh messages and starts a background
 * polling task, and ViewDisappearing undoes all three. Sorting, refresh messages, edits and
 * polling replace the list with the first page, LoadMore appends pages, and the counts from the
 * latest response go back to the caller on close.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using AutoMapper;
using GartaVel.Core.Configurations;
using GartaVel.Core.Enums;
using GartaVel.Core.Extensions;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Interactions;
using GartaVel.Core.Interfaces;
using GartaVel.Core.Messages;
using GartaVel.Core.Models;
using GartaVel.Core.Models.Responses;
using GartaVel.Core.NavigateModels.Parameters;
using GartaVel.Core.NavigateModels.Results;
using GartaVel.Core.Providers.Interfaces;
using GartaVel.Core.Repositories.Interfaces;
using GartaVel.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System.Threading.Tasks;
using System.Threading;
using System.Linq;
using Xamarin.Essentials;

namespace GartaVel.Core.ViewModels
{
    public class AlertDetailsViewModel : BaseViewModel<NavigateAlertModel, NavigationResultWatchlistModel>
    {
        private readonly AutoMapper.IMapper _mapper;

        private readonly IAlertProvider _alertsProvider;

        private readonly IAlertService _alertService;

        private readonly IWatchListsRepository _watchListsRepository;

        private readonly IUserHelper _userHelper;

        private readonly ScrollToTopListInteraction _scrollToTopListInteraction;
        private readonly IChartHelper _chartHelper;

        /// <summary>
        /// Row waiting for the user to confirm deletion; DeleteAlert(model) sets it and the
        /// parameterless DeleteAlert callback reads it.
        /// </summary>
        private AlertItemModel _deleteModel;

        private long _watchlistId;
        private long _alertId;

        private AlertItemModel _selectedItem;
        private int _countItems;
        private int _countTriggeredItems;
        /// <summary>
        /// Net change in listed rows from local deletions: each delete lowers it by one, and
        /// refreshes and polls reset it to 0. LoadMore subtracts it from the offset before testing
        /// for a page boundary.
        /// </summary>
        private int _countItemsChanged;
        private int _countTriggeredItemsChanged;
        private int? _notificationsCount;
        /// <summary>
        /// While true, LoadMore does nothing, so paging cannot append rows while the new-alert flow
        /// reloads and replaces the list.
        /// </summary>
        private bool _isCreatingAlert;
        private int _lastOffset;
        private MvxSubscriptionToken _mvxSubscriptionToken;
        /// <summary>
        /// Holds one source per started polling task. LoadAllAlerts takes the last one, and both
        /// disappearing and losing the network cancel and clear them all.
        /// </summary>
        private IList<CancellationTokenSource> _tokenSourcesList;
        private Task _alertTask;
        /// <summary>
        /// Set when the view disappears, so that the next appearance reloads with clearing. On the
        /// first appearance it is still false, and the load started by Prepare is used.
        /// </summary>
        private bool _isViewDissapeared;

        private MvxObservableCollection<AlertItemModel> _alertDetailsItemModels;
        private WatchListModel _watchListSettings;
        private bool _isAlertDetailsListEmpty;

        public AlertDetailsViewModel(IAlertProvider alertsProvider, IAlertService alertService, AutoMapper.IMapper mapper, IWatchListsRepository watchListsRepository, IUserHelper userHelper,
                                     IChartHelper chartHelper)
        {
            _alertsProvider = alertsProvider;
            _alertService = alertService;
            _mapper = mapper;
            _watchListsRepository = watchListsRepository;
            _userHelper = userHelper;
            _tokenSourcesList = new List<CancellationTokenSource>();
            _scrollToTopListInteraction = new ScrollToTopListInteraction();
            ScrollToTopListInteraction = new MvxInteraction<ScrollToTopListInteraction>();
            _chartHelper = chartHelper;
        }

        public MvxNotifyTask LoadAlertsTask { get; private set; }

        /// <summary>
        /// The getter creates an empty collection when the field is null, so reads through this
        /// property never see null.
        /// </summary>
        public MvxObservableCollection<AlertItemModel> AlertDetailsItemModels
        {
            get
            {
                _alertDetailsItemModels = _alertDetailsItemModels ?? new MvxObservableCollection<AlertItemModel>();
                return _alertDetailsItemModels;
            }
            set => SetProperty(ref _alertDetailsItemModels, value);
        }

        public AlertItemModel SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        public MvxInteraction<ScrollToTopListInteraction> ScrollToTopListInteraction { get; set; }

        public WatchListModel WatchListSettings
        {
            // The default sorts alphabetically, so Prepare can set the Id and start loading even
            // when no settings are stored for this watchlist.
            get => _watchListSettings = _watchListSettings ?? new WatchListModel {SortTypeAlertItems = SortTypeAlertItemsEnum.Alphabetical};
            set => SetProperty(ref _watchListSettings, value);
        }

        public bool IsAlertDetailsListEmpty
        {
            get => _isAlertDetailsListEmpty;
            set => SetProperty(ref _isAlertDetailsListEmpty, value);
        }

        public IMvxCommand AddNewAlertCommand
        {
            get
            {
                // A new command is built on every read of the property. Open row buttons are
                // collapsed first. A dismissed or empty navigation result clears the creating flag
                // and leaves the list as it was.
                return new MvxAsyncCommand(async () =>
                {
                    _isCreatingAlert = true;
                    HideLastItem();

                    // Navigate to NewAlertView and wait to result of it
                    var newAlertViewModelResult = await _navigationService.Navigate<NewAlertViewModel, long, NavigationResultAddAlertModel>(WatchListSettings.Id);
                    if (newAlertViewModelResult == null || newAlertViewModelResult.Alert == null)
                    {
                        _isCreatingAlert = false;
                        return;
                    }

                    // Load alerts list again
                    var alertModelList = await GetAlerts(WatchListSettings.Id, WatchListSettings.SortTypeAlertItems, Configuration.CountTakeItems, 0);
                    // A failed reload clears the flag too, so that paging can resume.
                    if (alertModelList == null)
                    {
                        _isCreatingAlert = false;
                        return;
                    }

                    // The reload starts at offset 0, so the rows are replaced rather than
                    // appended.
                    AlertDetailsItemModels?.Clear();
                    AlertDetailsItemModels.AddRange(alertModelList);

                    _isCreatingAlert = false;
                });
            }
        }

        private IMvxAsyncCommand _sortAlphabeticalAlertItemsCommand;

        /// <summary>
        /// Each sort command is created once, on first read, and cached.
        /// </summary>
        public IMvxAsyncCommand SortAlphabeticalAlertItemsCommand =>
            _sortAlphabeticalAlertItemsCommand ??= new MvxAsyncCommand(OnSortAlphabeticalAlertItems);

        private IMvxAsyncCommand _sortReverseAlphabeticalAlertItemsCommand;

        public IMvxAsyncCommand SortReverseAlphabeticalAlertItemsCommand =>
            _sortReverseAlphabeticalAlertItemsCommand ??= new MvxAsyncCommand(OnSortReverseAlphabeticalAlertItems);

        private IMvxAsyncCommand _sortHigth_LowVarianceAlertItemsCommand;

        public IMvxAsyncCommand SortHigth_LowVarianceAlertItemsCommand =>
            _sortHigth_LowVarianceAlertItemsCommand ??= new MvxAsyncCommand(OnSortHigth_LowVarianceAlertItems);

        private IMvxAsyncCommand _sortLow_HigthVarianceAlertItemsCommand;

        public IMvxAsyncCommand SortLow_HigthVarianceAlertItemsCommand =>
            _sortLow_HigthVarianceAlertItemsCommand ??= new MvxAsyncCommand(OnSortLow_HigthVarianceAlertItems);

        public override TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public override IMvxCommand BackCommand
        {
            get { return new MvxCommand(OnBack); }
        }

        /// <summary>
        /// Runs as async void, so navigation does not wait for it. The first page is requested only
        /// after the repository lookup, so it uses the stored sort type. A null parameter leaves
        /// the view empty, with no load started.
        /// </summary>
        public override async void Prepare(NavigateAlertModel parameter)
        {
            if (parameter == null)
            {
                return;
            }

            Title = parameter.Title;
            _watchlistId = parameter.WatchId;
            WatchListSettings.Id = parameter.WatchId;
            _alertId = parameter.AlertId;

            // The Id is cast to int for the repository. When nothing is stored, the default
            // settings carrying this Id stay in use.
            var settings = await _watchListsRepository.Get((int)WatchListSettings.Id);
            if (settings != null)
            {
                WatchListSettings = settings;
            }

            LoadAlertsTask = MvxNotifyTask.Create(LoadAlerts(WatchListSettings.Id, Configuration.CountTakeItems, 0));
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            OnViewAppearing();
        }

        public void OnViewAppearing()
        {
            // Each hook added here is removed in OnViewDisappearing, so repeated appear/disappear
            // cycles do not stack handlers or subscriptions.
            AlertDetailsItemModels.CollectionChanged += OnAlertDetailsItemModelsChanged;

            _mvxSubscriptionToken = _messenger.Subscribe<AlertRefreshMessage>(OnAlertRefresh);

            // The source is added to the list before the task starts, because LoadAllAlerts takes
            // its token from the last source in the list.
            var tokenSource = new CancellationTokenSource();
            _tokenSourcesList.Add(tokenSource);
            _alertTask = new Task(LoadAllAlerts, tokenSource.Token);
            _alertTask.Start();

            // The first appearance returns here and relies on Prepare's load. Later appearances
            // reload the first page and clear the old rows once the fetch succeeds.
            if (!_isViewDissapeared)
            {
                _isViewDissapeared = false;
                return;
            }

            _isViewDissapeared = false;
            LoadAlertsTask = MvxNotifyTask.Create(LoadAlerts(WatchListSettings.Id, Configuration.CountTakeItems, 0, true));
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            OnViewDisappearing();
        }

        public void OnViewDisappearing()
        {
            AlertDetailsItemModels.CollectionChanged -= OnAlertDetailsItemModelsChanged;

            // Cancellation only sets the tokens. A polling loop that is sleeping exits at its next
            // check of the token.
            _tokenSourcesList.ForEach(x =>
            {
                x.Cancel();
            });

            _tokenSourcesList.Clear();

            if (_mvxSubscriptionToken != null)
            {
                _messenger.Unsubscribe<AlertRefreshMessage>(_mvxSubscriptionToken);
            }

            _isViewDissapeared = true;
        }

        private void OnAlertRefresh(AlertRefreshMessage obj)
        {
            // Messages with Refresh false are ignored.
            if (!obj.Refresh)
            {
                return;
            }

            // Paging state is reset before the list is cleared and reloaded from offset 0, so
            // LoadMore's boundary arithmetic starts over.
            _lastOffset = 0;
            _countItemsChanged = 0;
            _countTriggeredItemsChanged = 0;

            AlertDetailsItemModels?.Clear();

            LoadAlertsTask = MvxNotifyTask.Create(LoadAlerts(WatchListSettings.Id, Configuration.CountTakeItems, 0));
        }

        protected override void OnNetworkConnectChanged(bool IsConnected)
        {
            base.OnNetworkConnectChanged(IsConnected);
            // Losing the network cancels every polling loop. Its own connectivity check would also
            // end it after the next sleep.
            if (!IsConnected)
            {
                _tokenSourcesList.ForEach(x =>
                {
                    x.Cancel();
                });

                _tokenSourcesList.Clear();

                return;
            }

            if (IsConnected)
            {
                // The polling loop returns as soon as connectivity drops, so its task is usually
                // complete or canceled by the time the network comes back. A fresh source and task
                // are then started, and the first page is fetched only if no rows are listed.
                if (_alertTask.Status == TaskStatus.Canceled || _alertTask.Status == TaskStatus.RanToCompletion || _alertTask.Status == TaskStatus.Running)
                {
                    if (AlertDetailsItemModels.Count == 0)
                    {
                        LoadAlertsTask = MvxNotifyTask.Create(LoadAlerts(WatchListSettings.Id, Configuration.CountTakeItems, 0));
                    }

                    var tokenSource = new CancellationTokenSource();
                    _tokenSourcesList.Add(tokenSource);
                    _alertTask = new Task(LoadAllAlerts, tokenSource.Token);
                    _alertTask.Start();
                }
            }
        }

        private void OnBack()
        {
            // The counts come from the most recent server response (GetAlerts or a delete), so the
            // caller can update the watchlist's totals.
            var result = new NavigationResultWatchlistModel
            {
                WatchlistId = _watchlistId,
                AlertCount = _countItems,
                TriggeredCount = _countTriggeredItems,
                NotificationsCount = _notificationsCount
            };

            _navigationService.Close(this, result);
        }

        /// <summary>
        /// Every sort handler follows the same steps: set the sort type, fetch the first page,
        /// replace the rows, scroll to the top and store the settings. If the fetch fails, the new
        /// sort type stays in memory but nothing is stored and the rows stay as they were.
        /// </summary>
        private async Task OnSortAlphabeticalAlertItems()
        {
            WatchListSettings.SortTypeAlertItems = SortTypeAlertItemsEnum.Alphabetical;
            var alertModelList = await GetAlerts(WatchListSettings.Id, WatchListSettings.SortTypeAlertItems, Configuration.CountTakeItems, 0);
            if (alertModelList == null)
            {
                return;
            }

            AlertDetailsItemModels?.Clear();
            AlertDetailsItemModels?.AddRange(alertModelList);
            OnScrollToTopList();
            await _watchListsRepository.InsertOrUpdate(WatchListSettings);
        }

        private async Task OnSortReverseAlphabeticalAlertItems()
        {
            WatchListSettings.SortTypeAlertItems = SortTypeAlertItemsEnum.ReverseAlphabetical;
            var alertModelList = await GetAlerts(WatchListSettings.Id, WatchListSettings.SortTypeAlertItems, Configuration.CountTakeItems, 0);
            if (alertModelList == null)
            {
                return;
            }

            AlertDetailsItemModels?.Clear();
            AlertDetailsItemModels?.AddRange(alertModelList);
            OnScrollToTopList();
            await _watchListsRepository.InsertOrUpdate(WatchListSettings);
        }

        private async Task OnSortHigth_LowVarianceAlertItems()
        {
            WatchListSettings.SortTypeAlertItems = SortTypeAlertItemsEnum.Higth_LowVariance;
            var alertModelList = await GetAlerts(WatchListSettings.Id, WatchListSettings.SortTypeAlertItems, Configuration.CountTakeItems, 0);
            if (alertModelList == null)
            {
                return;
            }

            AlertDetailsItemModels?.Clear();
            AlertDetailsItemModels?.AddRange(alertModelList);
            OnScrollToTopList();
            await _watchListsRepository.InsertOrUpdate(WatchListSettings);
        }

        private async Task OnSortLow_HigthVarianceAlertItems()
        {
            WatchListSettings.SortTypeAlertItems = SortTypeAlertItemsEnum.Low_HigthVariance;
            var alertModelList = await GetAlerts(WatchListSettings.Id, WatchListSettings.SortTypeAlertItems, Configuration.CountTakeItems, 0);
            if (alertModelList == null)
            {
                return;
            }

            AlertDetailsItemModels?.Clear();
            AlertDetailsItemModels?.AddRange(alertModelList);
            OnScrollToTopList();
            await _watchListsRepository.InsertOrUpdate(WatchListSettings);
        }

        /// <summary>
        /// The scroll is raised on the main thread, and only when there is a row to scroll to.
        /// </summary>
        private void OnScrollToTopList()
        {
            if (AlertDetailsItemModels.Count > 0)
            {
                InvokeOnMainThread(() => ScrollToTopListInteraction.Raise(_scrollToTopListInteraction));
            }
        }

        /// <summary>
        /// Метод для скрытия кнопок анимации на последнем нажтом элменте
        /// </summary>
        private void HideLastItem()
        {
            // Получаем предыдущую нажатую строку с кнопками и меняем флаг видимости кнопок.
            var lastAlertDetailsItem = AlertDetailsItemModels.FirstOrDefault(x => x.ButtonsVisible);
            if (lastAlertDetailsItem != null)
            {
                var index = AlertDetailsItemModels.IndexOf(lastAlertDetailsItem);
                lastAlertDetailsItem.ButtonsVisible = false;
                // Assigning the item back at its own index raises a Replace change, so the list
                // view rebinds that row with its buttons hidden.
                AlertDetailsItemModels[index] = lastAlertDetailsItem;
            }
        }

        /// <summary>
        /// OK runs the parameterless DeleteAlert, which reads _deleteModel. Cancel hides the
        /// buttons on this row.
        /// </summary>
        private void DeleteAlert(AlertItemModel model)
        {
            _deleteModel = model;
            _alertService.ConfirmAlert("Delete Alert", "Sure you want to delete this alert?", "OK", "CANCEL", DeleteAlert,
                () =>
                {
                    CancelAlertAction(model.Id);
                });
        }

        /// <summary>
        /// If a refresh has already removed the row, nothing is done.
        /// </summary>
        private void CancelAlertAction(long alertId)
        {
            var item = AlertDetailsItemModels.FirstOrDefault(x => x.Id == alertId);
            if (item == null)
            {
                return;
            }

            item.ButtonsVisible = false;
            var index = AlertDetailsItemModels.IndexOf(item);
            AlertDetailsItemModels[index] = item;
            // Besides the Replace change from the indexer, a property change is raised for the
            // whole collection.
            RaisePropertyChanged(() => AlertDetailsItemModels);
        }

        private async void DeleteAlert()
        {
            if (_deleteModel == null)
            {
                return;
            }

            // Kept apart, so a second delete confirmed before this one's answer does not change it.
            var deleteModel = _deleteModel;
            var result = await Execute(() => _alertsProvider.RemoveAlert(deleteModel.Id));

            // On a failed call only a toast is shown, and the row and counters are left unchanged.
            if (result.HasErrors)
            {
                _alertService.ShowToast("Can’t connect to the GartaVel network");
                return;
            }

            // This keeps LoadMore's page test aligned. With 20 per page, listing 20 rows and
            // deleting one leaves 19 rows and a value of -1, so an offset of 19 gives (19 + 1) %
            // 20 == 0 and the next page still loads.
            _countItemsChanged--;
            if (deleteModel.IsTriggered)
            {
                _countTriggeredItemsChanged--;
            }

            //Fix for remove after DB error
            if (result.Object == null)
            {
                return;
            }

            // The server's totals replace the local ones, and OnBack reports them.
            _countTriggeredItems = result.Object.TriggeredAlertsCount;
            _countItems = result.Object.AlertsCount;
            _notificationsCount = result.Object.NotificationsCount;

            // The row is removed by reference, which is the instance captured before the await.
            AlertDetailsItemModels.Remove(deleteModel);
        }

        private async void EditAlert(AlertItemModel model)
        {
            // The position is taken before navigating, so the edited row can be put back in the
            // same place.
            int positionNeedChange = AlertDetailsItemModels.IndexOf(model);

            var editedAlert = await _navigationService.Navigate<EditAlertViewModel, AlertItemModel, AlertItemModel>(model);
            if (editedAlert == null)
            {
                return;
            }

            editedAlert.AlertPrice = editedAlert.AlertPrice;
            editedAlert.AlertWhen = editedAlert.AlertWhen;
            // The row is replaced at once, so the edit shows before the reload finishes. If the
            // reload fails, this replacement stays.
            AlertDetailsItemModels[positionNeedChange] = editedAlert;

            var alertModelList = await GetAlerts(WatchListSettings.Id, WatchListSettings.SortTypeAlertItems, Configuration.CountTakeItems, 0);
            if (alertModelList == null)
            {
                return;
            }

            AlertDetailsItemModels?.Clear();
            AlertDetailsItemModels.AddRange(alertModelList);
        }


        /// <summary>
        /// Skips loading unless the adjusted offset falls on a page boundary. With 20 per page and
        /// no deletions, offsets 20 and 40 load pages and 25 does not.
        /// </summary>
        public async Task LoadMore(int offset)
        {
            if (_isCreatingAlert)
            {
                return;
            }
            // offset % 20 = 0 - условие, чтобы 2 раза не появлялся итем на котором мы остановились, т.к. прислуживает пагинация

            if ((offset - _countItemsChanged) % Configuration.CountTakeItems == 0)
            {
                await LoadAlerts(WatchListSettings.Id, Configuration.CountTakeItems, offset);
            }
            // The offset is recorded whether or not a page was loaded.
            _lastOffset = offset;
        }

        /// <summary>
        /// Only the call with offset 0 sets and clears IsBusy. When clearing is requested, the rows
        /// are cleared only after a successful fetch, so a failure keeps the old list.
        /// </summary>
        private async Task LoadAlerts(long watchlistId, int take, int offset, bool clearListRequired = false)
        {
            try
            {
                if (offset == 0)
                {
                    IsBusy = true;
                }

                // The offset is the number of rows already listed, which local deletions have
                // already lowered, so the server is asked from there.
                var alertModelList = await GetAlerts(watchlistId, WatchListSettings.SortTypeAlertItems, take, offset);
                if (alertModelList == null)
                {
                    return;
                }

                if (clearListRequired)
                {
                    AlertDetailsItemModels?.Clear();
                }

                AlertDetailsItemModels?.AddRange(alertModelList);

                // An _alertId of 0 means no alert was passed in to select.
                if (_alertId == 0)
                {
                    return;
                }

                SelectedItem = AlertDetailsItemModels.FirstOrDefault(x => x.Id == _alertId);
                if (SelectedItem != null || alertModelList.Count == 0)
                {
                    return;
                }

                // When an alert id was passed in and the alert is not on the loaded pages yet,
                // this recurses to the next page until the alert is found, a page comes back
                // empty or GetAlerts returns null. Only the outermost call has offset 0, so only
                // it sets and clears IsBusy.
                await LoadAlerts(watchlistId, take, offset + take);
            }
            finally
            {
                if (offset == 0)
                {
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Runs on a task, not the UI thread. Each pass sleeps, checks connectivity, then asks the
        /// main thread to replace the list with the first page. The loop ends on cancellation, or
        /// on disconnection with a toast.
        /// </summary>
        private void LoadAllAlerts()
        {
            var lastTokenSource = _tokenSourcesList.LastOrDefault();
            if (lastTokenSource == null)
            {
                return;
            }

            // The token is read once at the start, so sources added later do not affect this loop;
            // only cancelling this source stops it.
            CancellationToken cancelationToken = lastTokenSource.Token;

            var isRun = true;
            while (isRun)
            {
                if (cancelationToken.IsCancellationRequested)
                {
                    isRun = false;
                    return;
                }

                // The sleep blocks the task's thread, so cancellation during the wait is seen only
                // when the sleep ends.
                Thread.Sleep(Configuration.TimeUpdateDatas);

                isRun = Connectivity.IsConnected;
                if (!isRun)
                {
                    InvokeOnMainThread(() =>
                    {
                        _alertService.ShowToast("Can’t connect to the GartaVel network");
                    });

                    return;
                }

                if (cancelationToken.IsCancellationRequested)
                {
                    isRun = false;
                    return;
                }

                // The callback reads the shared isRun local when it runs. If the connectivity
                // check at the end of the loop has already turned it false, a refresh that has not
                // started yet is skipped.
                InvokeOnMainThread(async () =>
                {
                    if (!isRun)
                    {
                        return;
                    }

                    var alertModelList = await GetAlerts(WatchListSettings.Id, WatchListSettings.SortTypeAlertItems, Configuration.CountTakeItems, 0);
                    if (alertModelList == null)
                    {
                        return;
                    }

                    // The list is rebuilt from offset 0, so deletions no longer shift paging. The
                    // first row then becomes the selected item, replacing any earlier selection.
                    _countItemsChanged = 0;
                    AlertDetailsItemModels?.Clear();
                    AlertDetailsItemModels?.AddRange(alertModelList);
                    SelectedItem = AlertDetailsItemModels?.FirstOrDefault();
                });

                // Лучше без этого, но он не сразу понимает что отвалился
                isRun = Connectivity.IsConnected;
            }
        }

        /// <summary>
        /// Returns null after showing a toast when the call fails, and callers treat null as a
        /// failure that leaves the rows unchanged. An empty list means there are no rows at that
        /// offset. Each successful call also overwrites the stored counts that OnBack reports.
        /// </summary>
        private async Task<List<AlertItemModel>> GetAlerts(long watchlistId, SortTypeAlertItemsEnum sortType, int take, int offset)
        {
            var result = await Execute(() => { return _alertsProvider.GetAllAlerts(watchlistId, _userHelper.UserId, WatchListSettings.SortTypeAlertItems, take, offset); });
            if (result.HasErrors)
            {
                _alertService.ShowToast("Can’t connect to the GartaVel network");
                return null;
            }

            var alertModelList = _mapper.Map<IEnumerable<AlertResponseGetAllAlertModelItem>, List<AlertItemModel>>(result.Object.Alerts);
            // подписка на команду
            alertModelList.ForEach(x =>
            {
                // Each row's delete and edit callbacks are bound to this instance's handlers, so
                // actions on any row come back here.
                x.DeleteAlert = DeleteAlert;
                x.EditAlert = EditAlert;
                x.GetChartDataByVariance = _chartHelper.GetChartDataByVariance;
            });

            _countTriggeredItems = result.Object.TriggeredAlertsCount;
            _countItems = result.Object.AlertsCount;
            _notificationsCount = result.Object.NotificationsCount;

            return alertModelList;
        }

        /// <summary>
        /// Runs only while the view is visible, because it is hooked on appearing and unhooked on
        /// disappearing. The empty flag therefore updates on the first change after the view
        /// reappears.
        /// </summary>
        private void OnAlertDetailsItemModelsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (AlertDetailsItemModels.Any())
            {
                IsAlertDetailsListEmpty = false;
                return;
            }

            IsAlertDetailsListEmpty = true;
        }
    }
}
