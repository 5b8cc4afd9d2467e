// Stand-in for MvvmCross's Android presenter: a view model's view is found by the view model type
// its class is generic on, and shown as its presentation attribute says: a fragment replaces the
// content of its container in the host activity, on the back stack under the fragment's Java name
// when asked; closing pops that entry or removes the fragment.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    public enum MvxPopBackStack
    {
        None = 0,
        Inclusive = 1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class MvxActivityPresentationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class MvxFragmentPresentationAttribute : Attribute
    {
        public MvxFragmentPresentationAttribute(Type activityHostViewModelType = null, int fragmentContentId = global::Android.Resource.Id.Content, bool addToBackStack = false)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
            AddToBackStack = addToBackStack;
        }

        public Type ActivityHostViewModelType { get; set; }
        public int FragmentContentId { get; set; }
        public bool AddToBackStack { get; set; }
        public int EnterAnimation { get; set; } = int.MinValue;
        public int ExitAnimation { get; set; } = int.MinValue;
        public MvxPopBackStack PopBackStackImmediateFlag { get; set; } = MvxPopBackStack.Inclusive;
    }
}

namespace MvvmCross.Platforms.Android.Presenters
{
    public interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }

    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        private readonly Dictionary<Type, Type> _views = new Dictionary<Type, Type>();

        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
            foreach (var type in androidViewAssemblies.Distinct().SelectMany(a => a.GetTypes()).Where(t => !t.IsAbstract && (typeof(MvxFragment).IsAssignableFrom(t) || typeof(MvxAppCompatActivity).IsAssignableFrom(t))))
                for (var current = type; current != null; current = current.BaseType)
                {
                    var viewModelType = current.IsGenericType ? current.GetGenericArguments().FirstOrDefault(a => typeof(IMvxViewModel).IsAssignableFrom(a)) : null;
                    if (viewModelType != null)
                    {
                        _views[viewModelType] = type;
                        break;
                    }
                }
        }

        /// <summary>
        /// The activity on screen, which hosts the fragments.
        /// </summary>
        public static MvxAppCompatActivity CurrentActivity { get; set; }

        public Task<bool> Show(MvxViewModelRequest request)
        {
            var viewModel = ((MvxViewModelInstanceRequest)request).ViewModelInstance;
            var viewType = _views.TryGetValue(viewModel.GetType(), out var found) ? found : throw new InvalidOperationException($"No view for {viewModel.GetType().Name}");
            var attribute = viewType.GetCustomAttribute<MvxFragmentPresentationAttribute>();
            if (attribute == null)
            {
                // Without a fragment attribute this stub starts nothing: it accepts a request only
                // for the activity already on screen and throws for any other, whereas MvvmCross's
                // presenter starts the view's activity with an intent.
                if (CurrentActivity?.GetType() != viewType)
                    throw new NotSupportedException($"Starting the activity {viewType.Name} is not supported");
                return Task.FromResult(true);
            }

            var fragment = (MvxFragment)Activator.CreateInstance(viewType);
            fragment.ViewModel = viewModel;
            var name = FragmentJavaName(viewType);
            var transaction = CurrentActivity.SupportFragmentManager.BeginTransaction()
                .SetCustomAnimations(attribute.EnterAnimation, attribute.ExitAnimation, attribute.EnterAnimation, attribute.ExitAnimation)
                .Replace(attribute.FragmentContentId, fragment, name);
            if (attribute.AddToBackStack)
                transaction.AddToBackStack(name);
            transaction.Commit();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Runs after the transactions already committed, so a view shown just before can be closed.
        /// </summary>
        public Task<bool> Close(IMvxViewModel viewModel)
        {
            Looper.MainLooper.Post(() =>
            {
                var manager = CurrentActivity.SupportFragmentManager;
                var fragment = manager.Fragments.OfType<MvxFragment>().LastOrDefault(f => f.ViewModel == viewModel);
                if (fragment == null)
                    return;
                var attribute = fragment.GetType().GetCustomAttribute<MvxFragmentPresentationAttribute>();
                if (!manager.PopBackStackImmediate(fragment.Tag, (int)attribute.PopBackStackImmediateFlag))
                    manager.BeginTransaction().Remove(fragment).CommitNow();
            });
            return Task.FromResult(true);
        }

        public static string FragmentJavaName(Type type) =>
            type.GetCustomAttribute<RegisterAttribute>()?.Name ?? $"crc64{(uint)type.FullName.Aggregate(17, (hash, c) => hash * 31 + c):x8}.{type.Name}";
    }
}
