// Stand-in for the Android Support libraries (fragments, drawer, compat helpers, constraint and
// card layouts, the popup menu) and Google Play services' SignInButton. The fragment manager keeps
// fragments per container, runs their lifecycle with the activity's, commits transactions on the
// main looper and keeps a back stack that pops by id or name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class Fragment : Java.Lang.Object
    {
        internal int State;

        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public View View { get; internal set; }
        public int ContainerId { get; internal set; }
        public string Tag { get; internal set; }
        public bool IsAdded => Activity?.SupportFragmentManager.Fragments.Contains(this) == true;

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
    }

    public class FragmentActivity : Activity
    {
        public FragmentActivity() => SupportFragmentManager = new FragmentManager(this);

        public FragmentManager SupportFragmentManager { get; }

        internal override void Dispatched(HostState state) => SupportFragmentManager.DispatchState(state);

        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
                base.OnBackPressed();
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _manager;

        internal FragmentTransaction(FragmentManager manager) => _manager = manager;

        internal List<(bool Replace, bool Remove, int ContainerId, Fragment Fragment, string Tag)> Ops { get; } = new List<(bool, bool, int, Fragment, string)>();
        internal string BackStackName { get; private set; }
        internal bool AddedToBackStack { get; private set; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Op(true, false, containerViewId, fragment, tag);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Op(false, false, containerViewId, fragment, tag);
        public FragmentTransaction Remove(Fragment fragment) => Op(false, true, fragment.ContainerId, fragment, fragment.Tag);
        /// <summary>
        /// The animation ids are ignored and nothing is animated; in the support library they set
        /// the animations run as the transaction's fragments enter, exit and pop.
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

        public FragmentTransaction AddToBackStack(string name)
        {
            AddedToBackStack = true;
            BackStackName = name;
            return this;
        }

        public int Commit()
        {
            Looper.MainLooper.Post(() => _manager.Execute(this));
            // Always -1 here, even after AddToBackStack; the support library returns the new back
            // stack entry's id in that case and a negative number only otherwise.
            return -1;
        }

        /// <summary>
        /// A transaction added to the back stack is run and recorded here, while the support
        /// library throws IllegalStateException when CommitNow follows AddToBackStack.
        /// </summary>
        public void CommitNow() => _manager.Execute(this);

        private FragmentTransaction Op(bool replace, bool remove, int containerId, Fragment fragment, string tag)
        {
            Ops.Add((replace, remove, containerId, fragment, tag));
            return this;
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        public const int PopBackStackInclusive = 1;

        private readonly FragmentActivity _activity;
        private readonly List<Fragment> _added = new List<Fragment>();
        private readonly List<BackStackRecord> _backStack = new List<BackStackRecord>();
        private HostState _hostState = HostState.Destroyed;

        internal FragmentManager(FragmentActivity activity) => _activity = activity;

        public IList<Fragment> Fragments => _added.ToList();
        public int BackStackEntryCount => _backStack.Count;

        public IBackStackEntry GetBackStackEntryAt(int index) => _backStack[index];
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentById(int id) => _added.LastOrDefault(f => f.ContainerId == id);
        public Fragment FindFragmentByTag(string tag) => _added.LastOrDefault(f => f.Tag == tag);

        public void PopBackStack(int id, int flags) => Looper.MainLooper.Post(() => Pop(_backStack.FindLastIndex(e => e.Id == id), flags));
        /// <summary>
        /// A null name matches only an entry that was saved with a null name; in the support
        /// library a null name with no id pops the top entry, or with the inclusive flag the whole
        /// stack.
        /// </summary>
        public void PopBackStack(string name, int flags) => Looper.MainLooper.Post(() => Pop(_backStack.FindLastIndex(e => e.Name == name), flags));
        public bool PopBackStackImmediate() => Pop(_backStack.Count - 1, PopBackStackInclusive);
        public bool PopBackStackImmediate(string name, int flags) => Pop(_backStack.FindLastIndex(e => e.Name == name), flags);

        /// <summary>
        /// Undoes the back stack entries from the top down to index; without the inclusive flag the
        /// entry at index stays.
        /// </summary>
        private bool Pop(int index, int flags)
        {
            if (index < 0)
                return false;
            // With the inclusive flag the support library also pops the entries right below the
            // match that carry the same name or id; here only the matched entry and those above it
            // go.
            if ((flags & PopBackStackInclusive) == 0)
                index++;
            if (index >= _backStack.Count)
                return false;
            for (var i = _backStack.Count - 1; i >= index; i--)
            {
                var record = _backStack[i];
                _backStack.RemoveAt(i);
                foreach (var fragment in Enumerable.Reverse(record.Added))
                    Remove(fragment, false);
                foreach (var (fragment, containerId) in record.Removed)
                    Add(fragment, containerId, fragment.Tag);
                foreach (var (parent, order) in record.Stacking)
                    order.ForEach(parent.BringChildToFront);
            }
            return true;
        }

        internal void Execute(FragmentTransaction transaction)
        {
            var record = transaction.AddedToBackStack ? new BackStackRecord(transaction.BackStackName, _backStack.Count) : null;
            // A pop gives back the stacking of the containers that held before this transaction.
            if (record != null)
                foreach (var parent in transaction.Ops.Select(op => _activity.FindViewById<View>(op.ContainerId)?.Parent).Where(p => p != null).Distinct())
                    record.Stacking.Add((parent, Enumerable.Range(0, parent.ChildCount).Select(parent.GetChildAt).ToList()));
            foreach (var op in transaction.Ops)
            {
                var removed = op.Remove ? new[] { op.Fragment } : op.Replace ? _added.Where(f => f.ContainerId == op.ContainerId).ToArray() : new Fragment[0];
                foreach (var fragment in removed)
                {
                    record?.Removed.Add((fragment, fragment.ContainerId));
                    Remove(fragment, record != null);
                }
                if (!op.Remove)
                {
                    Add(op.Fragment, op.ContainerId, op.Tag);
                    record?.Added.Add(op.Fragment);
                }
            }
            if (record != null)
                _backStack.Add(record);
        }

        internal void DispatchState(HostState state)
        {
            _hostState = state;
            foreach (var fragment in _added.ToList())
                MoveTo(fragment, Target(state));
        }

        private void Add(Fragment fragment, int containerId, string tag)
        {
            fragment.ContainerId = containerId;
            fragment.Tag = tag;
            fragment.Activity = _activity;
            _added.Add(fragment);
            MoveTo(fragment, Target(_hostState));
        }

        /// <summary>
        /// A fragment kept for the back stack loses its view but not its instance.
        /// </summary>
        private void Remove(Fragment fragment, bool keep)
        {
            MoveTo(fragment, keep ? 1 : 0);
            _added.Remove(fragment);
        }

        private static int Target(HostState state) => state switch
        {
            HostState.Resumed => 4,
            HostState.Started => 3,
            HostState.Created => 2,
            _ => 0
        };

        private void MoveTo(Fragment fragment, int target)
        {
            while (fragment.State < target)
            {
                switch (fragment.State++)
                {
                    case 0:
                        fragment.OnCreate(null);
                        break;
                    case 1:
                        // The support library throws IllegalArgumentException for a missing
                        // container; this stub throws InvalidOperationException instead.
                        var container = _activity.FindViewById<ViewGroup>(fragment.ContainerId)
                            ?? throw new InvalidOperationException($"No view found for id {ResourceTable.App.GetName(fragment.ContainerId)} for fragment {fragment.GetType().Name}");
                        fragment.View = fragment.OnCreateView(LayoutInflater.From(_activity), container, null);
                        if (fragment.View != null)
                        {
                            // Nothing is drawn here: of containers stacked over each other, the
                            // one that got a fragment last is taken to be on top.
                            container.AddView(fragment.View);
                            container.BringToFront();
                        }
                        fragment.OnViewCreated(fragment.View, null);
                        break;
                    case 2:
                        fragment.OnStart();
                        break;
                    case 3:
                        fragment.OnResume();
                        break;
                }
            }
            while (fragment.State > target)
            {
                switch (fragment.State--)
                {
                    case 4:
                        fragment.OnPause();
                        break;
                    case 3:
                        fragment.OnStop();
                        break;
                    case 2:
                        fragment.OnDestroyView();
                        fragment.View?.Parent?.RemoveView(fragment.View);
                        fragment.View = null;
                        break;
                    case 1:
                        fragment.OnDestroy();
                        break;
                }
            }
        }

        public interface IBackStackEntry
        {
            string Name { get; }
            int Id { get; }
        }

        private class BackStackRecord : Java.Lang.Object, IBackStackEntry
        {
            public BackStackRecord(string name, int id)
            {
                Name = name;
                Id = id;
            }

            public string Name { get; }
            public int Id { get; }
            public List<Fragment> Added { get; } = new List<Fragment>();
            public List<(Fragment, int)> Removed { get; } = new List<(Fragment, int)>();
            public List<(ViewGroup, List<View>)> Stacking { get; } = new List<(ViewGroup, List<View>)>();
        }
    }
}

namespace Android.Support.V4.View
{
    public static class GravityCompat
    {
        public const int Start = 8388611;
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>
    /// The first child is the content; the others are drawers, shown while open.
    /// </summary>
    [Register("android/support/v4/widget/DrawerLayout")]
    public class DrawerLayout : ViewGroup
    {
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;

        private bool _open;

        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool IsDrawerOpen(int gravity) => _open;
        /// <summary>
        /// The gravity is ignored and one flag stands for every drawer, so opening succeeds even
        /// with no drawer child; the support library throws IllegalArgumentException when no drawer
        /// has that gravity.
        /// </summary>
        public void OpenDrawer(int gravity) => _open = true;
        public void CloseDrawers() => _open = false;
        /// <summary>
        /// Lock modes are ignored; in the support library a locked-closed drawer can't be opened by
        /// the user's swipe.
        /// </summary>
        public void SetDrawerLockMode(int lockMode) { }
    }
}

namespace Android.Support.V4.Text
{
    public static class HtmlCompat
    {
        public const int FromHtmlModeLegacy = 0;

        /// <summary>
        /// Every tag is dropped and the flags are ignored, so the result holds no spans; the
        /// support library turns tags such as b and font into style spans.
        /// </summary>
        public static Android.Text.ISpanned FromHtml(string source, int flags) =>
            new Android.Text.SpannableString(WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(source, @"<br\s*/?>", "\n"), "<[^>]+>", "")));
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) =>
            new Android.Graphics.Drawables.Drawable(ResourceTable.App.GetName(id));
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : V4.App.FragmentActivity
    {
    }
}

namespace Android.Support.Constraints
{
    [Register("android/support/constraint/ConstraintLayout")]
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { }
        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>
    /// Nothing is laid out.
    /// </summary>
    public class ConstraintSet : Java.Lang.Object
    {
        public void Clone(ConstraintLayout layout) { }
        public void ConstrainWidth(int viewId, int width) { }
        public void ApplyTo(ConstraintLayout layout) { }
    }
}

namespace Android.Support.Design.Widget
{
    [Register("android/support/design/widget/CoordinatorLayout")]
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context) { }
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Support.V7.Widget
{
    using View = Android.Views.View;

    [Register("android/support/v7/widget/CardView")]
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    [Register("android/support/v7/widget/Toolbar")]
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>
    /// Its items come from the app's menu XML; while shown it is recorded for the device, which
    /// picks an item.
    /// </summary>
    public class PopupMenu : Java.Lang.Object
    {
        public PopupMenu(Context context, View anchor) { }

        public static PopupMenu Showing { get; private set; }

        public List<MenuItem> Items { get; } = new List<MenuItem>();

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void Inflate(int menuRes)
        {
            XNamespace android = View.AndroidNamespace;
            // Only item elements directly under the root are read, and only their id and title;
            // group and nested menu elements are skipped, unlike the support library's inflater.
            foreach (var item in ResourceTable.App.Load(menuRes).Root.Elements("item"))
                Items.Add(new MenuItem(ResourceTable.App.Resolve((string)item.Attribute(android + "id")), ResourceTable.App.ResolveText((string)item.Attribute(android + "title"))));
        }

        public void Show() => Showing = this;

        public void Dismiss()
        {
            if (Showing == this)
                Showing = null;
        }

        public void Pick(MenuItem item)
        {
            Dismiss();
            MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item));
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item) => Item = item;
            public IMenuItem Item { get; }
        }
    }
}

namespace Android.Gms.Common
{
    [Register("com/google/android/gms/common/SignInButton")]
    public class SignInButton : FrameLayout
    {
        public SignInButton(Context context) : this(context, null) { }

        public SignInButton(Context context, IAttributeSet attrs) : base(context, attrs) => AddView(new TextView(context) { Text = "Sign in" });
    }
}

namespace Android.Gms.Common.Apis
{
    /// <summary>
    /// Only imported by the app.
    /// </summary>
    public static class ApisNamespace { }
}
