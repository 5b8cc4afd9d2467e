// Stand-in for MvvmCross navigation: builds view models through the IoC container, runs Prepare and
// Initialize, asks the platform's presenter to show or close their views on the main thread, and
// hands a closing view model's result back to the awaiting caller.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.ViewModels;

namespace MvvmCross.ViewModels
{
    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType) => ViewModelType = viewModelType;
        public Type ViewModelType { get; }
    }

    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(IMvxViewModel viewModel) : base(viewModel.GetType()) => ViewModelInstance = viewModel;
        public IMvxViewModel ViewModelInstance { get; }
    }
}

namespace MvvmCross.Presenters
{
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> Close(IMvxViewModel viewModel);
    }
}

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        Task Navigate<TViewModel>(CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel;
        Task Navigate<TViewModel, TParameter>(TParameter param, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter>;
        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter, TResult>;
        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);
        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        public Task Navigate<TViewModel>(CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel
        {
            var viewModel = (TViewModel)Mvx.IoCProvider.IoCConstruct(typeof(TViewModel));
            viewModel.Prepare();
            return Show(viewModel);
        }

        public Task Navigate<TViewModel, TParameter>(TParameter param, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter>
        {
            var viewModel = (TViewModel)Mvx.IoCProvider.IoCConstruct(typeof(TViewModel));
            viewModel.Prepare(param);
            return Show(viewModel);
        }

        public async Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            var viewModel = (TViewModel)Mvx.IoCProvider.IoCConstruct(typeof(TViewModel));
            var closed = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            viewModel.CloseCompletionSource = closed;
            viewModel.Prepare(param);
            await Show(viewModel);
            return await closed.Task is TResult result ? result : default;
        }

        /// <summary>
        /// This answers true whatever the presenter's Close returns. MvvmCross passes on whether
        /// the close actually took place.
        /// </summary>
        public async Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
        {
            await MvxMainThread.Run(() => Presenter.Close(viewModel));
            return true;
        }

        public async Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default)
        {
            var closed = await Close(viewModel);
            viewModel.CloseCompletionSource?.TrySetResult(result);
            return closed;
        }

        private static Presenters.IMvxViewPresenter Presenter => Mvx.IoCProvider.Resolve<Presenters.IMvxViewPresenter>();

        private static Task Show(IMvxViewModel viewModel)
        {
            viewModel.InitializeTask = MvxNotifyTask.Create(viewModel.Initialize);
            return MvxMainThread.Run(() => Presenter.Show(new MvxViewModelInstanceRequest(viewModel)));
        }
    }
}
