/*
 * Backs a delayed-search autocomplete box for companies whose results arrive already filtered.
 * Assigning ItemsSource raises IsSourceChangedByQuery and runs CompanyFilter. PerformFiltering
 * passes every item through as Java objects, and PublishResults copies them into ItemSourceResult,
 * the list the drop-down shows. A filter pass that starts without a new source finds the flag
 * cleared and leaves the shown list alone. A clicked suggestion is matched back to ItemsSource by
 * its text and published as a fresh SelectCompanyItemModel through SelectedItemHandler.
 */
using Android.Views;
using Android.Widget;
using Java.Lang;
using GartaVel.Core.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Android.Graphics;
using Android.Media;
using Android.Runtime;
using Android.Support.V7.Widget.Helper;
using Android.Text;
using Android.Text.Style;
using AndroidUri = Android.Net.Uri;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Droid.CustomViews;
using GartaVel.Droid.Extensions;
using GartaVel.Droid.Fragments.Base;
using MvvmCross;
using TextView = Android.Widget.TextView;
using Android.Support.Constraints;
using Android.Support.V4.Content;
using MvvmCross.Platforms.Android.Binding.Views;

namespace GartaVel.Droid.Adapters
{
    public class CompanyAdapter : BaseAdapter<SelectCompanyItemModel>, Android.Widget.IFilterable, Android.Widget.AdapterView.IOnItemClickListener
    {
        private readonly DelayAutoCompleteTextView _autoCompleteTextView;
        private readonly ConstraintLayout _constraintLayout;
        private readonly Action _hideKeyboard;

        private readonly ICompaniesSortHelper _companiesSortHelper;
        /// <summary>
        /// Pixels added after the widest symbol when GetSpaceWidth aligns the names.
        /// </summary>
        private const int DEFAULT_SPACING = 40;

        private SelectCompanyItemModel _selectedItem;

        /// <summary>
        /// Rows the drop-down currently shows. Count, the indexer and GetView read this list, and
        /// within this adapter only PublishResults changes it.
        /// </summary>
        public IList<SelectCompanyItemModel> ItemSourceResult = new List<SelectCompanyItemModel>();

        private ObservableCollection<SelectCompanyItemModel> _itemsSource = new ObservableCollection<SelectCompanyItemModel>();
        /// <summary>
        /// Adds keyboard hiding, the layout redrawn after a pick, and the sort helper taken from
        /// the MvvmCross container.
        /// </summary>
        public CompanyAdapter(BaseFragment fragment, DelayAutoCompleteTextView autoCompleteTextView, ConstraintLayout constraintLayout) : this(autoCompleteTextView)
        {
            _hideKeyboard = fragment.HideKeyboard;
            _constraintLayout = constraintLayout;
            _companiesSortHelper = Mvx.IoCProvider.Resolve<ICompaniesSortHelper>();
        }

        /// <summary>
        /// Registers the adapter as the text view's item click listener.
        /// </summary>
        public CompanyAdapter(DelayAutoCompleteTextView autoCompleteTextView)
        {
            _autoCompleteTextView = autoCompleteTextView;
            _autoCompleteTextView.OnItemClickListener = this;
        }

        /// <summary>
        /// Null is ignored, so this setter cannot clear a selection. Each non-null set raises
        /// SelectedItemHandler.
        /// </summary>
        public SelectCompanyItemModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (value == null)
                    return;
                _selectedItem = value;
                SelectedItemHandler?.Invoke(this, System.EventArgs.Empty);
            }
        }

        public ObservableCollection<SelectCompanyItemModel> ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (value != null)
                {
                    _itemsSource = value;
                    // The flag is set before filtering so that PublishResults accepts this pass;
                    // the box's current text is the constraint.
                    IsSourceChangedByQuery = true;
                    Filter.InvokeFilter(_autoCompleteTextView.Text);
                }
            }
        }

        private bool _isSourceChangedByQuery;

        public bool IsSourceChangedByQuery
        {
            get => _isSourceChangedByQuery;
            protected set => _isSourceChangedByQuery = value;
        }


        /// <summary>
        /// The clicked position is not used. The item is found in ItemsSource by comparing its
        /// ToString with the box's text, and no match means no selection. Only Name and Symbol are
        /// copied into the new model.
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            var selected = ItemsSource.FirstOrDefault(x => x.ToString() == _autoCompleteTextView.Text);
            if (selected == null)
                return;

            SelectedItem = new SelectCompanyItemModel
            {
                Name = selected.Name,
                Symbol = selected.Symbol
            };
            _hideKeyboard?.Invoke();

            _constraintLayout.Invalidate();
            // Moves the cursor back to the start of the text.
            _autoCompleteTextView.SetSelection(0);
        }

        public void ResetCounters()
        {
            IsSourceChangedByQuery = false;
        }

        #region BaseAdapterOverride
        public override int Count => ItemSourceResult.Count;

        /// <summary>
        /// Each access builds a new CompanyFilter.
        /// </summary>
        public Filter Filter => new CompanyFilter(this, _companiesSortHelper);

        public System.Action<object, System.EventArgs> SelectedItemHandler { get; internal set; }

        public override SelectCompanyItemModel this[int position] => ItemSourceResult[position];

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Both views inflate a fresh row and never reuse convertView.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, parent, Resource.Layout.spinner_item_search);
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, parent, Resource.Layout.spinner_item_search);
        }

        private View GetView(int position, ViewGroup parent, int layoutId)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(layoutId, parent, false);

            TextView symbolText = view.FindViewById<TextView>(Resource.Id.searchSymbol);
            TextView nameText = view.FindViewById<TextView>(Resource.Id.searchName);
            var item = ItemSourceResult.ElementAt(position);

            var constraintLayout = view.FindViewById<ConstraintLayout>(Resource.Id.spinner_item_search_constraint_layout);
            var set = new ConstraintSet();
            set.Clone(constraintLayout);
            // Width of the spacer before the name, so names line up after symbols of different
            // widths.
            var spacingWidth = GetSpaceWidth(ItemSourceResult, item, symbolText);
            set.ConstrainWidth(Resource.Id.flowLayout, spacingWidth);
            set.ApplyTo(constraintLayout);

            symbolText.Text = item.Symbol;
            // A name of "0" is shown as blank.
            nameText.Text = item.Name == "0" ? string.Empty : item.Name;
            return view;
        }

        /// <summary>
        /// Measures every symbol in results with the row's text paint and returns the width that
        /// pads the current symbol out to the widest plus DEFAULT_SPACING. Example: with the widest
        /// at 120 px and the current at 80 px, the result is 120 + 40 - 80 = 80. So 80 + 80 and 120
        /// + 40 both end at 160, and the widest symbol gets 40. Each row's call measures the whole
        /// list.
        /// </summary>
        private int GetSpaceWidth(IEnumerable<SelectCompanyItemModel> results, SelectCompanyItemModel currentData, TextView helperTextView)
        {
            int actualDataLabelWidth = 0;
            foreach (var item in results)
            {
                Rect dataTextSize = new Rect();
                helperTextView.Paint.GetTextBounds(item.Symbol, 0, item.Symbol.Length, dataTextSize);
                int dataLabelWidth = dataTextSize.Width();
                if (dataLabelWidth > actualDataLabelWidth)
                {
                    actualDataLabelWidth = dataLabelWidth;
                }
            }

            Rect currentDataTextSize = new Rect();
            helperTextView.Paint.GetTextBounds(currentData.Symbol, 0, currentData.Symbol.Length, currentDataTextSize);
            int currentDataLabelWidth = currentDataTextSize.Width();
            var result = currentDataLabelWidth == actualDataLabelWidth ? DEFAULT_SPACING : actualDataLabelWidth + DEFAULT_SPACING - currentDataLabelWidth;

            return result;
        }

        #endregion


        public class CompanyFilter : Filter
        {
            public IList<SelectCompanyItemModel> ItemsSource { get; set; }

            private readonly CompanyAdapter _companyAdapter;
            private readonly ICompaniesSortHelper _companiesSortHelper;

            public CompanyFilter(CompanyAdapter companyAdapter, ICompaniesSortHelper companiesSortHelper)
            {
                _companyAdapter = companyAdapter;
                _companiesSortHelper = companiesSortHelper;
            }

            /// <summary>
            /// Android runs this off the UI thread. A null constraint returns results whose Values
            /// stay null, and PublishResults ignores those. Otherwise the constraint is not applied
            /// at all.
            /// </summary>
            protected override FilterResults PerformFiltering(ICharSequence constraint)
            {
                var filterResults = new FilterResults();

                if (constraint == null)
                    return filterResults;

                // Every item in ItemsSource is returned, because the query already happens
                // upstream.
                var filtered = _companyAdapter.ItemsSource.ToArray();

                // Items are wrapped as Java objects so FilterResults can carry them;
                // PublishResults unwraps them.
                filterResults.Values = filtered.Select(x => x.ToJavaObject()).ToArray();
                filterResults.Count = filtered.Length;
                return filterResults;
            }

            protected override void PublishResults(ICharSequence constraint, FilterResults results)
            {
                // Runs on the UI thread. Passes not started by an ItemsSource assignment are
                // dropped. The flag is cleared here, so one assignment updates the list once.
                if (results.Values == null || !_companyAdapter.IsSourceChangedByQuery)
                    return;

                _companyAdapter.ResetCounters();
                var items = results.Values.ToArray<Java.Lang.Object>().Select(r => r.ToNetObject<SelectCompanyItemModel>()).ToList();

                if (items != null && items.Any())
                {
                    // The shown list is emptied and refilled in place, not reassigned.
                    _companyAdapter.ItemSourceResult.Clear();

                    foreach (var company in items)
                    {
                        _companyAdapter.ItemSourceResult.Add(company);
                    }

                    if (results.Count == 0)
                    {
                        _companyAdapter.NotifyDataSetInvalidated();
                        return;
                    }
                    
                    _companyAdapter.NotifyDataSetChanged();
                    return;
                }
                // An empty result leaves the old rows in ItemSourceResult but tells the view its
                // data is invalid.
                _companyAdapter.NotifyDataSetInvalidated();

            }

        }
    }
}
