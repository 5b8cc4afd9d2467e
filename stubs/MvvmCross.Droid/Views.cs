// Stand-in for MvvmCross's Android views: activities and fragments that own a binding context and
// pass their lifecycle to their view model, and BindingInflate, which inflates a layout and applies
// every local:MvxBind it holds.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    public interface IMvxAndroidView : IMvxBindingContextOwner
    {
        IMvxViewModel ViewModel { get; set; }
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
    public static class MvxAndroidBindingAttributes
    {
        public const string ResAuto = "http://schemas.android.com/apk/res-auto";
    }
}

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    using MvvmCross.Platforms.Android.Binding.Views;

    public static class MvxAndroidBindingContextHelpers
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
        {
            var context = owner switch
            {
                Context own => own,
                Fragment fragment => fragment.Activity,
                _ => Application.Context
            };
            return BindingInflate(owner.BindingContext, context, resourceId, viewGroup, viewGroup != null);
        }

        public static View BindingInflate(IMvxBindingContext bindingContext, Context context, int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var view = LayoutInflater.From(context).Inflate(resourceId, viewGroup, attachToRoot);
            Bind(bindingContext, view);
            return view;
        }

        private static void Bind(IMvxBindingContext bindingContext, View view)
        {
            // MvvmCross reads MvxBind through its own inflater factory while each view is created;
            // this stub instead walks the finished tree after inflation ends, so every binding is
            // made only once the whole layout exists.
            var bindings = view.InflatedAttributes?.GetAttributeValue(MvxAndroidBindingAttributes.ResAuto, "MvxBind");
            if (bindings != null)
                foreach (var description in MvxBindingDescription.Parse(bindings))
                    bindingContext.Bind(view, description);
            if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    Bind(bindingContext, group.GetChildAt(i));
        }
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Views;

    /// <summary>
    /// On create, runs the app's Setup once and makes the activity's view model.
    /// </summary>
    public abstract class MvxAppCompatActivity : Android.Support.V7.App.AppCompatActivity, IMvxAndroidView
    {
        public IMvxBindingContext BindingContext { get; set; } = new MvxBindingContext();

        public IMvxViewModel ViewModel
        {
            get => BindingContext.DataContext as IMvxViewModel;
            set => BindingContext.DataContext = value;
        }

        protected virtual Type ViewModelType => null;

        protected override void OnCreate(Bundle bundle)
        {
            MvxAndroidSetupSingleton.EnsureInitialized(this);
            MvxAndroidViewPresenter.CurrentActivity = this;
            if (ViewModel == null && ViewModelType != null)
            {
                var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(ViewModelType);
                viewModel.Prepare();
                viewModel.InitializeTask = MvxNotifyTask.Create(viewModel.Initialize);
                ViewModel = viewModel;
            }
            base.OnCreate(bundle);
            ViewModel?.ViewCreated();
            var appStart = Mvx.IoCProvider.CanResolve<IMvxAppStart>() ? Mvx.IoCProvider.Resolve<IMvxAppStart>() : null;
            if (appStart != null && appStart.ViewModelType != ViewModelType)
                appStart.StartAsync();
        }

        protected override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        protected override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        protected override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            ViewModel?.ViewDestroy(IsFinishing);
            base.OnDestroy();
        }

        public override void SetContentView(int layoutResID) => SetContentView(this.BindingInflate(layoutResID, null));
    }

    public abstract class MvxAppCompatActivity<TViewModel> : MvxAppCompatActivity where TViewModel : class, IMvxViewModel
    {
        protected override Type ViewModelType => typeof(TViewModel);

        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }
}

namespace MvvmCross.Droid.Support.V4
{
    using MvvmCross.Platforms.Android.Views;

    /// <summary>
    /// Created gives ViewCreated, start and resume give Appearing and Appeared, pause and stop give
    /// Disappearing and Disappeared, destroy gives ViewDestroy; a destroyed view drops its bindings.
    /// </summary>
    public class MvxFragment : Fragment, IMvxAndroidView
    {
        public IMvxBindingContext BindingContext { get; set; } = new MvxBindingContext();

        public virtual IMvxViewModel ViewModel
        {
            get => BindingContext.DataContext as IMvxViewModel;
            set => BindingContext.DataContext = value;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ViewModel?.ViewCreated();
        }

        public override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        public override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        public override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext.ClearAllBindings();
        }

        public override void OnDestroy()
        {
            ViewModel?.ViewDestroy(true);
            base.OnDestroy();
        }
    }
}
