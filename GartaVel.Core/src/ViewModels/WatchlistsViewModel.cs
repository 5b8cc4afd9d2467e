/*
 * Shows the user's watchlists as a paged, editable list and keeps it current with the server. On
 * appearing, the view model logs in once by device id. It then loads the first page and starts a
 * background poller that re-fetches every listed row at a fixed interval. Create, rename, delete
 * and reorder go to the watchlist provider, and the local collection is patched only after each
 * call succeeds. Shared counters keep paging offsets and the alert badge in step. A cancellation
 * token list is filled when the view appears or the network returns, and emptied when the view
 * disappears or the network drops.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using GartaVel.Core.Configurations;
using GartaVel.Core.Extensions;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Interfaces;
using GartaVel.Core.Messages;
using GartaVel.Core.Models;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Models.ResponseModels;
using GartaVel.Core.NavigateModels.Parameters;
using GartaVel.Core.NavigateModels.Results;
using GartaVel.Core.Providers.Interfaces;
using GartaVel.Core.ViewModels.Base;
using GartaVel.Core.ViewModels.Dialogs;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Plugin.Notifications;
using Plugin.SecureStorage;
using Xamarin.Essentials;

namespace GartaVel.Core.ViewModels
{
    public class WatchlistsViewModel : BaseViewModel
    {
        #region Private properties

        private readonly IWatchlistProvider _watchlistProvider;
        private readonly IAlertService _alertService;
        private readonly IMapper _mapper;
        private readonly IAccountProvider _accountProvider;
        private readonly IDeviceHelper _deviceHelper;
        private readonly IRateUsProvider _rateUsProvider;
        private readonly IUserHelper _userHelper;
        private readonly IPlatformService _platformService;
        private readonly IInAppMessageHelper _inAppMessageHelper;
        private readonly IAlphaVantageProvider _alphaVantageProvider;
        /// <summary>
        /// Holds one source per started poller; cancelling and clearing all of them is how every
        /// running LoadAllWatchlists loop is told to stop.
        /// </summary>
        private IList<CancellationTokenSource> _tokenSourcesList;
        /// <summary>
        /// Subscription for refresh messages, taken on appearing and released on disappearing.
        /// </summary>
        private MvxSubscriptionToken _token;
        /// <summary>
        /// Id of the row being renamed, set by UpdateWatchlist(WatchlistItemModel) before the edit
        /// dialog opens and read back when the new title arrives.
        /// </summary>
        private long _currentUpdateWatchlistId;
        /// <summary>
        /// Net count of rows added (+1) or removed (-1) locally since the last full refresh, used
        /// by LoadMore to correct its page boundary check.
        /// </summary>
        private int _countItemsChanged;
        /// <summary>
        /// Row awaiting delete confirmation, set by DeleteWatchlist(WatchlistItemModel) and
        /// consumed by the parameterless DeleteWatchlist.
        /// </summary>
        private WatchlistItemModel _deleteModel;
        /// <summary>
        /// True while a reorder has been made locally but not yet confirmed by the server, so
        /// PerformReorderWatchlistsCommand knows to resend it.
        /// </summary>
        private bool _isListReordered;
        /// <summary>
        /// Current poller task; its status decides whether a reconnect starts a new one.
        /// </summary>
        private Task _watchlistTask;
        private ObservableCollection<WatchlistItemModel> _watchlistItemModels;
        private WatchlistItemModel _selectedWatchlist;
        private int _alertTriggeredCount;
        private bool _isWatchListEmpty;

        #endregion

        #region Public properties

        public WatchlistsViewModel(IWatchlistProvider watchlistProvider, IAlertService alertService, IMapper mapper, IAccountProvider accountProvider, IDeviceHelper deviceHelper, IRateUsProvider rateUsProvider, IUserHelper userHelper, IPlatformService platformService, IInAppMessageHelper inAppMessageHelper, IAlphaVantageProvider alphaVantageProvider)
        {
            _watchlistProvider = watchlistProvider;
            _alertService = alertService;
            _mapper = mapper;
            _accountProvider = accountProvider;
            _deviceHelper = deviceHelper;
            _rateUsProvider = rateUsProvider;
            _userHelper = userHelper;
            _platformService = platformService;
            _inAppMessageHelper = inAppMessageHelper;
            _alphaVantageProvider = alphaVantageProvider;

            _tokenSourcesList = new List<CancellationTokenSource>();
            WatchlistItemModels = new ObservableCollection<WatchlistItemModel>();
            _isListReordered = false;
        }

        public MvxNotifyTask LoadWatchlistTask { get; private set; }

        public ObservableCollection<WatchlistItemModel> WatchlistItemModels
        {
            get => _watchlistItemModels;
            set => SetProperty(ref _watchlistItemModels, value);
        }

        public WatchlistItemModel SelectedWatchlist
        {
            get => _selectedWatchlist;
            set => SetProperty(ref _selectedWatchlist, value);
        }

        public int AlertTriggeredCount
        {
            get => _alertTriggeredCount;
            set => SetProperty(ref _alertTriggeredCount, value);
        }

        public bool IsWatchListEmpty
        {
            get => _isWatchListEmpty;
            set => SetProperty(ref _isWatchListEmpty, value);
        }
        #endregion

        #region Commands

        /// <summary>
        /// Opens the alert details for a row and applies the returned counters. Assigning the same
        /// item back to its own index raises a Replace change, so the list redraws the row even
        /// though the object is unchanged.
        /// </summary>
        public IMvxCommand SelectedItemCommand =>
            new MvxAsyncCommand<WatchlistItemModel>(async (model) =>
              {
                  var result = await _navigationService.Navigate<AlertDetailsViewModel, NavigateAlertModel, NavigationResultWatchlistModel>(new NavigateAlertModel
                  {
                      WatchId = model.Id,
                      Title = model.Title,
                      AlertsCount = model.AlertsCount,
                      AlertTriggeredCount = model.TriggeredCount,
                  });

                  if (result == null) return;

                  // A null count means the details page did not report one, so the badge is left
                  // as it is.
                  if (result.NotificationsCount != null)
                  {
                      AlertTriggeredCount = result.NotificationsCount.Value;
                      await CrossNotifications.Current.SetBadge(AlertTriggeredCount);
                  }

                  var item = WatchlistItemModels.FirstOrDefault(x => x.Id == model.Id);

                  if (item is null) return;

                  if (item.TriggeredCount != result.TriggeredCount
                      || item.AlertsCount != result.AlertCount)
                  {
                      item.TriggeredCount = result.TriggeredCount;
                      item.AlertsCount = result.AlertCount;
                  }

                  var changedIndex = WatchlistItemModels.IndexOf(item);
                  WatchlistItemModels[changedIndex] = item;
              });

        /// <summary>
        /// Any row with open action buttons is closed first. After the triggered alerts page
        /// returns, each row it reports is swapped for a fresh model with the new counters. Ids not
        /// in the list are skipped.
        /// </summary>
        public IMvxCommand ShowNotificationCommand =>
            new MvxAsyncCommand<WatchlistItemModel>(async (model) =>
            {
                HideLastItem();

                var result = await _navigationService.Navigate<TriggeredAlertsViewModel, bool, NavigateResultTriggeredAlertsModel>(true);

                if (result == null) return;

                foreach (var countersData in result.WatchListsCounters)
                {
                    var watchlistItem = WatchlistItemModels.FirstOrDefault(x => x.Id == countersData.WatchlistId);

                    if (watchlistItem is null) continue;

                    var index = WatchlistItemModels.IndexOf(watchlistItem);

                    // A new instance is built rather than mutating the old one, so the callbacks
                    // must be wired again here.
                    WatchlistItemModels[index] = new WatchlistItemModel
                    {
                        AlertsCount = countersData.AlertsCount,
                        Title = watchlistItem.Title,
                        Id = watchlistItem.Id,
                        TriggeredCount = countersData.TriggeredAlertsCount,
                        DeleteWatchlist = DeleteWatchlist,
                        UpdateWatchlist = UpdateWatchlist
                    };
                }

                if (result.TriggeredNotReadedAlertsCount != null)
                {
                    AlertTriggeredCount = result.TriggeredNotReadedAlertsCount.Value;
                    await CrossNotifications.Current.SetBadge(AlertTriggeredCount);
                }
            });

        public IMvxCommand AddNewWatchlistCommand => new MvxCommand(() =>
        {
            HideLastItem();

            _alertService.ShowCreateWatchlistAlert(CreateWatchlist, null);
        });

        /// <summary>
        /// The flag is raised before the request and lowered only on a success with no error in the
        /// result, so a failed reorder stays pending for PerformReorderWatchlistsCommand. The
        /// request sends the ids in the list's current order.
        /// </summary>
        public IMvxCommand ReorderWatchlistsCommand => new MvxAsyncCommand(async () =>
        {
            _isListReordered = true;

            var reorderRequest = new RequestReorderWatchlistsModel
            {
                UserId = _userHelper.UserId,
                ReorderedWatchlistsIds = WatchlistItemModels.Select(watchlist => watchlist.Id).ToList()
            };

            var reorderResult = await Execute(() => _watchlistProvider.ReorderWatchlists(reorderRequest));

            if (reorderResult.HasErrors == false && 
                reorderResult.Object != null && !reorderResult.Object.HasError)
                _isListReordered = false;
        });

        public IMvxCommand PerformReorderWatchlistsCommand => new MvxAsyncCommand(async () =>
        {
            // Nothing to resend when the last reorder succeeded or the list was reloaded since.
            if (_isListReordered == false) 
                return;
            
            // Starts the reorder without awaiting it; the flag is cleared by that command only if
            // the server accepts it.
            ReorderWatchlistsCommand.Execute();
        });

        #endregion

        #region Overrides

        public event Action ShowRatePopupCalled;

        /// <summary>
        /// Declared async void because it overrides a lifecycle method, so failures in
        /// OnViewAppearing are not observed by the caller.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            await OnViewAppearing();
        }

        public async Task OnViewAppearing()
        {
            IsBusy = false;
            Title = "Watchlists";

            // Removing before adding keeps exactly one handler attached across repeated
            // appearances.
            WatchlistItemModels.CollectionChanged -= OnWatchListChanged;
            WatchlistItemModels.CollectionChanged += OnWatchListChanged;

            // Without a successful login there is no user id, so no data is loaded and no poller
            // or subscription is started.
            if (!await RegisterUserFromDeviceId())
                return;
            
            await RefreshWatchLists(Configuration.CountTakeItems);

            _token = _messenger.Subscribe<WatchlistRefreshMessage>(OnWatchlistRefresh);

            var tokenSource = new CancellationTokenSource();
            _tokenSourcesList.Add(tokenSource);
            // LoadAllWatchlists reads its token from the last list entry, which is the source just
            // added here.
            _watchlistTask = new Task(LoadAllWatchlists, tokenSource.Token);
            _watchlistTask.Start();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            if (!Connectivity.IsConnected)
            {
                _alertService.ShowToast("Can’t connect to the GartaVel network");
            }
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            OnViewDisappearing();
        }

        public void OnViewDisappearing()
        {
            // Cancelling every source stops all pollers, including ones started by reconnects.
            _tokenSourcesList.ForEach(x => x.Cancel());

            _tokenSourcesList.Clear();

            if (_token != null)
            {
                _messenger.Unsubscribe<WatchlistRefreshMessage>(_token);
            }

            WatchlistItemModels.CollectionChanged -= OnWatchListChanged;
        }

        /// <summary>
        /// A login is retried on any connectivity change until one has succeeded. On loss the
        /// pollers are cancelled. On return a new poller starts unless the current task is in
        /// another state such as Created or Faulted; an empty list also gets its first page loaded
        /// again.
        /// </summary>
        protected override async void OnNetworkConnectChanged(bool IsConnected)
        {
            base.OnNetworkConnectChanged(IsConnected);
            if (!CrossSecureStorage.Current.HasKey("IsLoginRequestInvoked"))
            {
                await RegisterUserFromDeviceId();
            }
            if (!IsConnected)
            {
                _tokenSourcesList.ForEach(x => x.Cancel());
                _tokenSourcesList.Clear();
                return;
            }

            if (IsConnected)
            {
                if (_watchlistTask == null || _watchlistTask.Status == TaskStatus.Canceled 
                    || _watchlistTask.Status == TaskStatus.RanToCompletion 
                    || _watchlistTask.Status == TaskStatus.Running)
                {
                    if (WatchlistItemModels.Count == 0)
                        LoadWatchlistTask = MvxNotifyTask.Create(LoadWatchlist(Configuration.CountTakeItems, 0));

                    var tokenSource = new CancellationTokenSource();
                    _tokenSourcesList.Add(tokenSource);
                    _watchlistTask = new Task(LoadAllWatchlists, tokenSource.Token);
                    _watchlistTask.Start();
                }
            }
        }
        #endregion

        #region Events

        private async Task<bool> RegisterUserFromDeviceId()
        {
            try
            {
                // The stored flag marks that a device login already succeeded on this install, so
                // later appearances skip the request.
                if (CrossSecureStorage.Current.HasKey("IsLoginRequestInvoked"))
                    return true;
                
                var request = new RequestLoginModel
                {
                    RegistrationType = Enums.RegistrationType.DeviceId,
                    RegistrationId = _deviceHelper.GetDeviceId(),
                    Password = "<password>",
                    UserName = "AVSDV",
                    PlayerId = CrossSecureStorage.Current.GetValue("OneSignalDeviceKey", null)
                };
                var result = await _accountProvider.Login(request);
                // A null response counts as a failed login and leaves the flag unset, so the next
                // appearance or reconnect tries again.
                if (result == null)
                    return false;
                // Defaults to true so that, without a message, the show-once branch below is
                // skipped.
                var oldMessageIsRegistered = true;
                if (result.InAppMessage != null)
                {
                    oldMessageIsRegistered = _inAppMessageHelper.CheckIsMessageIdRegistered(result.InAppMessage.MessageId);
                }
                // An in-app message is shown once per message id, then recorded so it is not shown
                // again.
                if (result.InAppMessage != null && !string.IsNullOrEmpty(result.InAppMessage.MessageId) && !oldMessageIsRegistered)
                {
                    _alertService.ShowAlert(result.InAppMessage.Description, null, null, "Ok");
                    _inAppMessageHelper.RegisterMessageAsViewed(result.InAppMessage.MessageId);
                }

                _userHelper.UserId = result.UserId;
                CrossSecureStorage.Current.SetValue("IsLoggedIn", "true");
                CrossSecureStorage.Current.SetValue("IsLoginRequestInvoked", "true");
                // Passes the server's cloud key to the market data provider, which needs it before
                // quote calls work.
                _alphaVantageProvider.SetEncryptedKeyCloudKey(result.CloudKey);
                // If the server asks for the rating popup, the show time is recorded first. On
                // success the event fires; iOS stops there, and other platforms also navigate to
                // the blur dialog. If recording fails, this view model is closed instead.
                if (result.IsNeedShowRateUsPopup)
                {
                    if (await UpdateLastShowRateUsPopup())
                    {
                        ShowRatePopupCalled?.Invoke();

                        if (_platformService.CurrentPlatform == Enums.PlatformType.iOS)
                            return true;

                        await _navigationService.Navigate<BlurDialogViewModel>();
                        return true;
                    }

                    await _navigationService.Close(this);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async void CreateWatchlist(string title)
        {
            // Titles are compared without case, so "Tech" blocks creating "tech"; the create
            // dialog is reopened after the warning on non-Android platforms.
            if (WatchlistItemModels.Contains(WatchlistItemModels.FirstOrDefault(x => x.Title?.ToLower() == title?.ToLower())))
            {
                _alertService.ShowAlert("A watchlist with the same name already exists", OnWarninigMessageComplete, null, "Ok");
                return;
            }

            // The dialog is hidden before the call, so on a network error only the toast remains.
            _alertService.HideWatchlistAlert();
            var watchResult = await Execute(() => _watchlistProvider.AddWatchlist(new RequestAddWatchlistModel { Title = title, UserId = _userHelper.UserId }));
            if (watchResult.HasErrors)
            {
                _alertService.ShowToast("Can’t connect to the GartaVel network");
                return;
            }
            // New watchlists go to the top, and the shift counter rises so LoadMore's page
            // boundary check allows for the extra row.
            WatchlistItemModels.Insert(0, new WatchlistItemModel
            {
                Id = watchResult.Object,
                Title = title,
                DeleteWatchlist = DeleteWatchlist,
                UpdateWatchlist = UpdateWatchlist
            });

            _countItemsChanged++;
        }

        /// <summary>
        /// Receives the new title from the edit dialog. The target row is found by
        /// _currentUpdateWatchlistId, not by title. The duplicate check here compares titles
        /// exactly.
        /// </summary>
        public async void UpdateWatchlist(string titleWatchlist)
        {
            HideLastItem();

            var exitingWatchlist = WatchlistItemModels.FirstOrDefault(x => x.Title == titleWatchlist);

            if (exitingWatchlist != null)
            {
                _alertService.ShowAlert("A watchlist with the same name already exists", null, null, "Ok");
                return;
            }
            _alertService.HideWatchlistAlert();
            var result = await Execute(() => _watchlistProvider.UpdateWatchlist(new RequestUpdateWatchlistModel { Id = _currentUpdateWatchlistId, Title = titleWatchlist }));

            if (result.HasErrors)
            {
                _alertService.ShowToast("Can’t connect to the GartaVel network");
                return;
            }

            // If the row was removed meanwhile, IndexOf returns -1, ElementAtOrDefault gives null,
            // and the method stops.
            var changedIndex = WatchlistItemModels.IndexOf(WatchlistItemModels.FirstOrDefault(x => x.Id == _currentUpdateWatchlistId));

            exitingWatchlist = WatchlistItemModels.ElementAtOrDefault(changedIndex);

            if (exitingWatchlist is null) return;

            exitingWatchlist.Title = titleWatchlist;
            WatchlistItemModels[changedIndex] = exitingWatchlist;
            await RaisePropertyChanged(nameof(WatchlistItemModels));
        }

        /// <summary>
        /// Runs when the delete confirmation is accepted. The server returns the new unread count,
        /// which updates the badge before the row is removed and the shift counter drops by one.
        /// </summary>
        private async void DeleteWatchlist()
        {
            if (_deleteModel == null)
                return;

            // Kept apart, so a second delete confirmed before this one's answer does not change it.
            var deleteModel = _deleteModel;
            var result = await Execute(() => _watchlistProvider.DeleteWatchlist(deleteModel.Id));
            if (result.HasErrors)
            {
                _alertService.ShowToast("Can’t connect to the GartaVel network");
                return;
            }

            // A success with no payload leaves the row in place.
            if (result.Object == null)
                return;

            _countItemsChanged--;
            AlertTriggeredCount = result.Object.NotificationsCount;
            await CrossNotifications.Current.SetBadge(AlertTriggeredCount);
            WatchlistItemModels.Remove(deleteModel);
        }

        /// <summary>
        /// Must run before the title callback fires, since that callback reads the id stored here.
        /// Cancelling the dialog only hides the row's action buttons.
        /// </summary>
        public void UpdateWatchlist(WatchlistItemModel model)
        {
            _currentUpdateWatchlistId = model.Id;

            _alertService.ShowEditWatchlistAlert(model.Title, UpdateWatchlist, () =>
            {
                CancelWatchlistAction(model.Id);
            });
        }

        /// <summary>
        /// Only one pending delete is tracked; opening a second confirmation replaces _deleteModel.
        /// </summary>
        public void DeleteWatchlist(WatchlistItemModel model)
        {
            _deleteModel = model;
            _alertService.ConfirmAlert("Delete Watchlist", $"Sure you want to delete the watchlist {model.Title}?", "OK", "CANCEL", DeleteWatchlist, () =>
            {
                CancelWatchlistAction(model.Id);
            });
        }

        /// <summary>
        /// Hides the swiped row's buttons and reassigns it to force a redraw, then also raises a
        /// change for the whole collection property.
        /// </summary>
        private void CancelWatchlistAction(long watchlistId)
        {
            var currentItem = WatchlistItemModels.FirstOrDefault(x => x.Id == watchlistId);

            if (currentItem == null)
                return;

            currentItem.ButtonsVisible = false;
            var currentIndex = WatchlistItemModels.IndexOf(currentItem);
            WatchlistItemModels[currentIndex] = currentItem;

            RaisePropertyChanged(() => WatchlistItemModels);
        }

        /// <summary>
        /// After the duplicate title warning, the create dialog is shown again except on Android.
        /// </summary>
        private void OnWarninigMessageComplete(object obj)
        {
            if (_platformService.CurrentPlatform == Enums.PlatformType.Android)
                return;

            _alertService.ShowCreateWatchlistAlert(CreateWatchlist, null);
        }

        /// <summary>
        /// Returns false on any exception so the caller can close the view instead of showing the
        /// popup.
        /// </summary>
        private async Task<bool> UpdateLastShowRateUsPopup()
        {
            try
            {
                var userId = _userHelper.UserId;
                var request = new RequestUpdateLastShowRateUsPopup
                {
                    UserId = userId
                };

                await _rateUsProvider.UpdateLastShowRateUsPopup(request);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A full reload restarts from offset 0, so earlier local shifts no longer apply and the
        /// counter is reset.
        /// </summary>
        private async void OnWatchlistRefresh(WatchlistRefreshMessage obj)
        {
            if (obj.Refresh == false)
                return;

            _countItemsChanged = 0;
            await RefreshWatchLists(Configuration.CountTakeItems);
        }

        /// <summary>
        /// Only the first row with visible buttons is closed; reassigning it raises the Replace
        /// change the view needs.
        /// </summary>
        private void HideLastItem()
        {
            var selectedItem = WatchlistItemModels.FirstOrDefault(x => x.ButtonsVisible);

            if (selectedItem == null)
                return;

            var index = WatchlistItemModels.IndexOf(selectedItem);
            selectedItem.ButtonsVisible = false;
            WatchlistItemModels[index] = selectedItem;
        }

        /// <summary>
        /// Background poll loop. It sleeps Configuration.TimeUpdateDatas between rounds and stops
        /// on cancellation or lost connectivity, showing a toast in the latter case. Each round
        /// re-fetches as many rows as are listed, starting at 0, and patches the list on the main
        /// thread.
        /// </summary>
        private void LoadAllWatchlists()
        {
            // The token comes from the newest source in the list, not from the one passed to the
            // Task constructor.
            var tokenSource = _tokenSourcesList.LastOrDefault();

            if (tokenSource is null) return;

            var token = tokenSource.Token;
            var isRun = true;

            while (isRun)
            {
                if (token.IsCancellationRequested)
                {
                    isRun = false;
                    return;
                }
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
                // Checked again after the sleep so a cancel during the wait skips the fetch.
                if (token.IsCancellationRequested)
                {
                    isRun = false;
                    return;
                }
                InvokeOnMainThread(async () =>
                {
                    if (!isRun)
                        return;

                    var result = await GetWatchlists(WatchlistItemModels.Count, 0);

                    if (result is null) return;

                    // Same count: each row is replaced in place, which keeps scroll position and
                    // selection indexes.
                    if (WatchlistItemModels.Count == result.Count)
                    {
                        for (int i = 0; i < WatchlistItemModels.Count; i++)
                        {
                            WatchlistItemModels[i] = result[i];
                        }
                    }

                    // Fewer rows from the server: walking from the end lets RemoveAt drop the tail
                    // without shifting the indexes still to visit. For example, 5 listed and 3
                    // returned removes indexes 4 and 3 and overwrites 0 to 2. When more rows come
                    // back than are listed, the list is left as it is.
                    if (WatchlistItemModels.Count > result.Count)
                    {
                        for (int i = WatchlistItemModels.Count - 1; i >= 0; i--)
                        {
                            if (i < result.Count)
                            {
                                WatchlistItemModels[i] = result[i];
                                continue;
                            }

                            WatchlistItemModels.RemoveAt(i);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Called by the view with the current row count. A page is requested only when that count,
        /// less local adds and deletes, is a whole number of pages. With 20 per page and one local
        /// create, an offset of 21 gives 20, which divides evenly, so the next page loads; an
        /// offset of 15 does not.
        /// </summary>
        public async Task LoadMore(int offset)
        {
            if ((offset - _countItemsChanged) % Configuration.CountTakeItems == 0)
            {
                await LoadWatchlist(Configuration.CountTakeItems, offset);
            }
        }

        public async Task LoadWatchlist(int take, int offset)
        {
            try
            {
                // Only the first page shows the busy state, so paging does not block the list.
                if (offset == 0)
                    IsBusy = true;

                // The offset is the number of rows already listed, local creates and deletes
                // included, so the server is asked from there.
                var result = await GetWatchlists(take, offset);

                if (result is null) return;

                // A fetched page replaces any pending local reorder, so the flag is cleared.
                WatchlistItemModels.AddRange(result);
                _isListReordered = false;
            }
            finally
            {
                if (offset == 0)
                    IsBusy = false;
            }
        }

        /// <summary>
        /// Fetches a page and maps it to row models with the delete and edit callbacks attached. It
        /// also updates the unread count and badge from the same response. It returns null after a
        /// network error, with a toast, or on an empty payload, and callers treat null as "leave
        /// the list unchanged".
        /// </summary>
        private async Task<List<WatchlistItemModel>> GetWatchlists(int take, int offset)
        {
            var result = await Execute(() => _watchlistProvider.GetAllWatchlist(_userHelper.UserId, take, offset));

            if (result.HasErrors)
            {
                _alertService.ShowToast("Can’t connect to the GartaVel network");
                return null;
            }

            if (result.Object == null)
                return null;

            AlertTriggeredCount = result.Object.NotificationsCount;
            await CrossNotifications.Current.SetBadge(AlertTriggeredCount);

            var models = _mapper.Map<IEnumerable<WatchlistResponseGetAllWatchlistModelItem>, List<WatchlistItemModel>>(result.Object.Watchlists);
            models.ForEach(x =>
            {
                x.DeleteWatchlist = DeleteWatchlist;
                x.UpdateWatchlist = UpdateWatchlist;
            });

            return models;

        }

        /// <summary>
        /// Reloads the first page. The list is cleared only after a successful fetch, so a failed
        /// refresh keeps the old rows.
        /// </summary>
        private async Task RefreshWatchLists(int take)
        {
            try
            {
                IsBusy = true;

                var result = await GetWatchlists(take, 0);

                if (result is null) return;

                WatchlistItemModels?.Clear();
                WatchlistItemModels.AddRange(result);
                _isListReordered = false;

            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Keeps IsWatchListEmpty in step with every add, remove, replace and clear.
        /// </summary>
        private void OnWatchListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsWatchListEmpty = WatchlistItemModels.Count <= 0;
        }

        #endregion
    }
}
