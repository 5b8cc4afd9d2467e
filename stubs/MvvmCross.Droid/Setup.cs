// Stand-in for MvvmCross's Android setup: the app's class named Setup is found and run when the
// first activity starts; it adds the main-thread dispatcher on the main looper, the presenter and
// the default Android target bindings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.OS;
using Android.Widget;
using MvvmCross.Base;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Core
{
    public abstract class MvxAndroidSetup<TApplication> : MvxSetup<TApplication> where TApplication : class, IMvxApplication, new()
    {
        protected virtual IEnumerable<Assembly> AndroidViewAssemblies => new[] { typeof(global::Android.Views.View).Assembly, typeof(MvxAndroidSetup<>).Assembly, GetType().Assembly };

        protected virtual IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(AndroidViewAssemblies);

        protected override void InitializePlatformServices()
        {
            MvxMainThread.Dispatcher = new MvxAndroidMainThreadDispatcher();
            Mvx.IoCProvider.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(MvxMainThread.Dispatcher);
            Mvx.IoCProvider.RegisterSingleton<IMvxViewPresenter>(CreateViewPresenter());
        }

        /// <summary>
        /// Only the Text and DrawableId bindings are registered in this stub, whereas MvvmCross
        /// registers many more Android target bindings here.
        /// </summary>
        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterCustomBindingFactory<TextView>("Text", view => new MvxTextViewTextTargetBinding(view));
            registry.RegisterCustomBindingFactory<ImageView>("DrawableId", view => new MvxImageViewDrawableIdTargetBinding(view));
        }
    }

    /// <summary>
    /// Runs the app's Setup once, on the first activity's start.
    /// </summary>
    public static class MvxAndroidSetupSingleton
    {
        public static bool IsInitialized { get; private set; }

        public static void EnsureInitialized(global::Android.App.Activity activity)
        {
            if (IsInitialized)
                return;
            IsInitialized = true;
            var setupType = activity.GetType().Assembly.GetTypes().First(t => t.Name == "Setup" && typeof(MvxSetup).IsAssignableFrom(t));
            ((MvxSetup)Activator.CreateInstance(setupType)).Initialize();
        }
    }

    public class MvxAndroidMainThreadDispatcher : IMvxMainThreadAsyncDispatcher
    {
        public bool IsOnMainThread => Looper.MainLooper.IsCurrentThread;

        /// <summary>
        /// maskExceptions is ignored in this stub, so a failing action is rethrown on the main
        /// looper; MvvmCross catches and logs the exception when maskExceptions is true.
        /// </summary>
        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            if (IsOnMainThread)
            {
                action();
                return Task.CompletedTask;
            }
            var done = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            Looper.MainLooper.Post(() =>
            {
                try
                {
                    action();
                    done.SetResult(null);
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                    throw;
                }
            });
            return done.Task;
        }
    }

    /// <summary>
    /// Text two-way: the view's text changes flow back (by default on editable views).
    /// </summary>
    public class MvxTextViewTextTargetBinding : MvxTargetBinding<TextView, string>
    {
        public MvxTextViewTextTargetBinding(TextView target) : base(target) { }

        public override MvxBindingMode DefaultMode => Target is EditText ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        protected override void SetValue(string value)
        {
            if (Target.Text != (value ?? string.Empty))
                Target.Text = value;
        }

        public override void SubscribeToEvents() => Target.TextChanged += OnTextChanged;

        protected override void Dispose(bool isDisposing) => Target.TextChanged -= OnTextChanged;

        private void OnTextChanged(object sender, global::Android.Text.TextChangedEventArgs e) => FireValueChanged(Target.Text);
    }

    public class MvxImageViewDrawableIdTargetBinding : MvxTargetBinding<ImageView, int>
    {
        public MvxImageViewDrawableIdTargetBinding(ImageView target) : base(target) { }

        protected override void SetValue(int value) => Target.SetImageResource(value);
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    using MvvmCross.Platforms.Android.Core;

    public abstract class MvxAppCompatSetup<TApplication> : MvxAndroidSetup<TApplication> where TApplication : class, IMvxApplication, new()
    {
    }

    /// <summary>
    /// FillTargetFactories has an empty body in this stub and registers nothing, unlike MvvmCross,
    /// whose helper registers bindings for the AppCompat widgets.
    /// </summary>
    public static class MvxAppCompatSetupHelper
    {
        /// <summary>
        /// The AppCompat widgets' own bindings; the app binds none of them.
        /// </summary>
        public static void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry) { }
    }

    public class MvxAppCompatViewPresenter : MvxAndroidViewPresenter
    {
        public MvxAppCompatViewPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies) { }
    }
}
