// Stand-in for MvvmCross view models: property change, main-thread dispatch, the view model
// lifecycle, the application and its app start, collections, MvxNotifyTask and interactions.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Base;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadAsyncDispatcher
    {
        bool IsOnMainThread { get; }
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
    }

    /// <summary>
    /// The platform's dispatcher; without one, actions run on the calling thread.
    /// </summary>
    public static class MvxMainThread
    {
        public static IMvxMainThreadAsyncDispatcher Dispatcher { get; set; }

        public static Task Run(Action action)
        {
            if (Dispatcher == null || Dispatcher.IsOnMainThread)
            {
                action();
                return Task.CompletedTask;
            }
            return Dispatcher.ExecuteOnMainThreadAsync(action);
        }
    }

    public class MvxValueEventArgs<T> : EventArgs
    {
        public MvxValueEventArgs(T value) => Value = value;
        public T Value { get; }
    }
}

namespace MvvmCross.ViewModels
{
    public interface IMvxNotifyPropertyChanged : INotifyPropertyChanged
    {
    }

    public abstract class MvxNotifyPropertyChanged : IMvxNotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        public Task RaisePropertyChanged([CallerMemberName] string whichProperty = "") =>
            MvxMainThread.Run(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(whichProperty)));

        protected void InvokeOnMainThread(Action action) => MvxMainThread.Run(action);
    }

    public interface IMvxViewModel
    {
        void ViewCreated();
        void ViewAppearing();
        void ViewAppeared();
        void ViewDisappearing();
        void ViewDisappeared();
        void ViewDestroy(bool viewFinishing = true);
        void Prepare();
        Task Initialize();
        MvxNotifyTask InitializeTask { get; set; }
    }

    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public interface IMvxViewModelResult<TResult> : IMvxViewModel
    {
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }

    public interface IMvxViewModel<TParameter, TResult> : IMvxViewModel<TParameter>, IMvxViewModelResult<TResult>
    {
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public virtual void ViewCreated() { }
        public virtual void ViewAppearing() { }
        public virtual void ViewAppeared() { }
        public virtual void ViewDisappearing() { }
        public virtual void ViewDisappeared() { }
        public virtual void ViewDestroy(bool viewFinishing = true) { }
        public virtual void Prepare() { }
        public virtual Task Initialize() => Task.CompletedTask;
        public MvxNotifyTask InitializeTask { get; set; }
    }

    public interface IMvxAppStart
    {
        Type ViewModelType { get; }
        Task StartAsync();
    }

    public class MvxAppStart<TViewModel> : IMvxAppStart where TViewModel : IMvxViewModel
    {
        public Type ViewModelType => typeof(TViewModel);

        public Task StartAsync() => Mvx.IoCProvider.Resolve<Navigation.IMvxNavigationService>().Navigate<TViewModel>();
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }

        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel =>
            Mvx.IoCProvider.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
    }

    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Adds the items and raises one Add notification for all of them.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            var added = items.ToList();
            var start = Count;
            foreach (var item in added)
                Items.Add(item);
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, start));
        }
    }

    /// <summary>
    /// Watches a task; a failure is written to the error output instead of being thrown.
    /// </summary>
    public sealed class MvxNotifyTask
    {
        private MvxNotifyTask(Task task)
        {
            Task = task;
            Watch(task);
        }

        public static MvxNotifyTask Create(Task task) => new MvxNotifyTask(task);

        public static MvxNotifyTask Create(Func<Task> asyncAction) => Create(asyncAction());

        public Task Task { get; }

        /// <summary>
        /// A failure is only written to the error output here. MvvmCross keeps it on the task
        /// object, in properties such as IsFaulted and Exception, for bindings to read.
        /// </summary>
        private static async void Watch(Task task)
        {
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"MvxNotifyTask: {ex}");
            }
        }
    }

    public interface IMvxInteraction<T>
    {
        event EventHandler<MvxValueEventArgs<T>> Requested;
    }

    public class MvxInteraction<T> : IMvxInteraction<T>
    {
        public event EventHandler<MvxValueEventArgs<T>> Requested;

        public void Raise(T request) => Requested?.Invoke(this, new MvxValueEventArgs<T>(request));
    }
}
