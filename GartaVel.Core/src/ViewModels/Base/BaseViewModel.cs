/*
 * Shared base for view models. It resolves navigation and messaging from the MvvmCross container
 * and exposes busy, title and model-state properties with change notification. Load keeps IsBusy
 * true around a call. Execute checks connectivity, runs the call, and returns any exception inside
 * a ServiceResponseModel with HasErrors set instead of throwing it. While the view is visible,
 * connectivity changes are forwarded to the overridable OnNetworkConnectChanged. The generic
 * subclasses add the MvvmCross parameter and result contracts.
 */
using GartaVel.Core.Enums;
using GartaVel.Core.Helpers.Validation;
using GartaVel.Core.Messages;
using GartaVel.Core.Models.ResponseModels;
using GartaVel.Core.Services;
using GartaVel.Core.ViewModels.Dialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace GartaVel.Core.ViewModels.Base
{
    public abstract class BaseViewModel : MvxViewModel
    {
        protected readonly IMvxNavigationService _navigationService;
        protected readonly IMvxMessenger _messenger;

        protected BaseViewModel()
        {
            // Resolved from the container instead of injected, so subclass constructors do not
            // have to pass them.
            _navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
        }

        #region Properties

        private ModelState _modelState;

        public ModelState ModelState
        {
            get { return _modelState; }
            set { SetProperty(ref _modelState, value); }
        }

        private bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        public IConnectivity Connectivity
        {
            // Returns the shared plugin instance on each read rather than caching it.
            get => CrossConnectivity.Current;
        }

        private string _title;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        #endregion

        #region Lifecycle events

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Paired with the removal in ViewDisappearing, so only a visible view model receives
            // connectivity callbacks.
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Virtual so dialog subclasses can replace the back behaviour; a new command is created on
        /// each read.
        /// </summary>
        public virtual IMvxCommand BackCommand => new MvxAsyncCommand(OnBack);

        public IMvxAsyncCommand ShowHamburgerMenuCommand => new MvxAsyncCommand(OnHamburgerMenu);

        #endregion

        #region Methods

        /// <summary>
        /// The finally block clears IsBusy even when method throws, and the exception still reaches
        /// the caller; with nested Load calls, the inner one clears IsBusy before the outer one
        /// finishes.
        /// </summary>
        protected async Task Load(Func<Task> method)
        {
            try
            {
                IsBusy = true;

                await method();
            }
            finally
            {
                IsBusy = false;
            }
        }

        protected void Load(Action method)
        {
            try
            {
                IsBusy = true;

                method();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Failures come back in the result instead of being thrown: on success Object holds the
        /// value, and on failure Exception and HasErrors are set while Object keeps its default.
        /// </summary>
        protected async Task<ServiceResponseModel<TOut>> Execute<TOut>(Func<Task<TOut>> method)
        {
            var result = new ServiceResponseModel<TOut>();

            // Checked first, so when offline method is never called and the result carries a
            // generic exception.
            if (!Connectivity.IsConnected)
            {
                HandleException(result, new Exception("Not internet connection"));

                return result;
            }

            try
            {
                result.Object = await method();
            }
            catch (Exception ex)
            {
                HandleException(result, ex);
            }

            return result;
        }

        /// <summary>
        /// Same flow as the generic Execute, for calls that return no value.
        /// </summary>
        protected async Task<ServiceResponseModel> Execute(Func<Task> method)
        {
            var result = new ServiceResponseModel();

            if (!Connectivity.IsConnected)
            {
                HandleException(result, new Exception("Not internet connection"));

                return result;
            }

            try
            {
                await method();
            }
            catch (Exception ex)
            {
                HandleException(result, ex);
            }

            return result;
        }

        void HandleException<TOut>(ServiceResponseModel<TOut> result, Exception ex)
        {
            result.Exception = ex;

            result.HasErrors = true;
        }

        void HandleException(ServiceResponseModel result, Exception ex)
        {
            result.Exception = ex;

            result.HasErrors = true;
        }
        #endregion

        #region Private methods

        async Task OnBack()
        {
            await _navigationService.Close(this);
        }

        async Task OnHamburgerMenu()
        {
            await _navigationService.Navigate<MenuViewModel>();
        }

        /// <summary>
        /// Forwards only the new connection state, dropping the other event arguments.
        /// </summary>
        void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            OnNetworkConnectChanged(e.IsConnected);
        }
        #endregion

        #region Virtual methods
        /// <summary>
        /// Does nothing by default; subclasses override it to react, and it is only called between
        /// ViewAppearing and ViewDisappearing.
        /// </summary>
        protected virtual void OnNetworkConnectChanged(bool IsConnected) { }

        #endregion

    }
    public abstract class BaseViewModel<TParameter> : BaseViewModel, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }

    public abstract class BaseViewModel<TParameter, TResult> : BaseViewModel, IMvxViewModel<TParameter, TResult>
    {
        /// <summary>
        /// Required by the MvvmCross result contract; each subclass supplies the storage.
        /// </summary>
        public abstract TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public abstract void Prepare(TParameter parameter);
    }
}
