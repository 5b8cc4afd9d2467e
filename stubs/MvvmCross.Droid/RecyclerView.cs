// Stand-in for MvvmCross's RecyclerView: rows come from ItemsSource, each inflated from the item
// template (or the layout the template selector picks) and bound to its item; a row click runs
// ItemClick with the item.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Content.Res;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates
{
    public interface IMvxTemplateSelector
    {
        int GetItemViewType(object forItemObject);
        int GetItemLayoutId(int fromViewType);
    }

    public abstract class MvxTemplateSelector<TItem> : IMvxTemplateSelector where TItem : class
    {
        public int GetItemViewType(object forItemObject) => SelectItemViewType((TItem)forItemObject);
        public abstract int GetItemLayoutId(int fromViewType);
        protected abstract int SelectItemViewType(TItem forItemObject);
    }

    public class MvxDefaultTemplateSelector : IMvxTemplateSelector
    {
        private readonly int _itemTemplateId;

        public MvxDefaultTemplateSelector(int itemTemplateId) => _itemTemplateId = itemTemplateId;

        public int GetItemViewType(object forItemObject) => 0;
        public int GetItemLayoutId(int fromViewType) => _itemTemplateId;
    }
}

namespace MvvmCross.Droid.Support.V7.RecyclerView
{
    public class MvxRecyclerView : Android.Support.V7.Widget.RecyclerView
    {
        private readonly MvxRecyclerAdapter _adapter = new MvxRecyclerAdapter();

        public MvxRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var selector = attrs?.GetAttributeValue(MvxAndroidBindingAttributes.ResAuto, "MvxTemplateSelector");
            _adapter.ItemTemplateSelector = selector != null
                ? (IMvxTemplateSelector)Activator.CreateInstance(Type.GetType(selector, true))
                : new MvxDefaultTemplateSelector(ResourceTable.App.Resolve(attrs?.GetAttributeValue(MvxAndroidBindingAttributes.ResAuto, "MvxItemTemplate")));
            SetLayoutManager(new LinearLayoutManager(context));
            SetAdapter(_adapter);
        }

        public IEnumerable ItemsSource
        {
            get => _adapter.ItemsSource;
            set => _adapter.ItemsSource = value;
        }

        public ICommand ItemClick
        {
            get => _adapter.ItemClick;
            set => _adapter.ItemClick = value;
        }
    }

    public class MvxRecyclerAdapter : Android.Support.V7.Widget.RecyclerView.Adapter
    {
        private IEnumerable _itemsSource;

        public ICommand ItemClick { get; set; }
        public IMvxTemplateSelector ItemTemplateSelector { get; set; }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (_itemsSource is INotifyCollectionChanged old)
                    old.CollectionChanged -= OnCollectionChanged;
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged changing)
                    changing.CollectionChanged += OnCollectionChanged;
                NotifyDataSetChanged();
            }
        }

        public override int ItemCount => _itemsSource?.Cast<object>().Count() ?? 0;

        public object GetItem(int position) => _itemsSource.Cast<object>().ElementAt(position);

        public override int GetItemViewType(int position) => ItemTemplateSelector.GetItemViewType(GetItem(position));

        public override Android.Support.V7.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxBindingContext();
            var view = MvxAndroidBindingContextHelpers.BindingInflate(bindingContext, parent.Context, ItemTemplateSelector.GetItemLayoutId(viewType), parent, false);
            var holder = new MvxRecyclerViewHolder(view, bindingContext);
            view.Click += (sender, e) =>
            {
                if (ItemClick?.CanExecute(holder.BindingContext.DataContext) == true)
                    ItemClick.Execute(holder.BindingContext.DataContext);
            };
            return holder;
        }

        public override void OnBindViewHolder(Android.Support.V7.Widget.RecyclerView.ViewHolder holder, int position) =>
            ((MvxRecyclerViewHolder)holder).BindingContext.DataContext = GetItem(position);

        /// <summary>
        /// Any change to the collection, even a single added item, redraws every row in this stub,
        /// whereas MvvmCross's adapter turns each change into the matching item inserted, removed,
        /// moved or changed notice.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged();
    }

    public class MvxRecyclerViewHolder : Android.Support.V7.Widget.RecyclerView.ViewHolder, IMvxBindingContextOwner
    {
        public MvxRecyclerViewHolder(View itemView, IMvxBindingContext bindingContext) : base(itemView) => BindingContext = bindingContext;

        public IMvxBindingContext BindingContext { get; set; }
    }
}
