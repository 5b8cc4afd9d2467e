/*
 * Feeds alert-condition choices to a Spinner and keeps SelectedItem and the spinner's selected row
 * in step both ways. The constructor registers the adapter as the spinner's selection listener. A
 * user pick flows through OnItemSelected into the SelectedItem setter, which moves the spinner and
 * raises SelectedItemHandler. Row 0 acts as a placeholder that can't be picked and is ignored if
 * selected.
 */
using Android.Views;
using Android.Widget;
using GartaVel.Core.Models;
using System.Collections.ObjectModel;
using System.Linq;

namespace GartaVel.Droid.Adapters
{
    public class AlertWhenAdapter : BaseAdapter<AlertWhenSelectItemModel>, Android.Widget.AdapterView.IOnItemSelectedListener
    {
        private readonly Spinner _spinner;
        private AlertWhenSelectItemModel _selectedItem;
        private ObservableCollection<AlertWhenSelectItemModel> _itemsSource = new ObservableCollection<AlertWhenSelectItemModel>();

        public AlertWhenAdapter(Spinner spinner)
        {
            _spinner = spinner;
            _spinner.OnItemSelectedListener = this;
        }

        public System.EventHandler SelectedItemHandler { get; internal set; }

        /// <summary>
        /// Setting null selects the row whose TrackingType is None and does not raise the handler.
        /// A non-null value selects the row with the same TrackingType, so a different instance
        /// works. That case raises the handler, including when the set comes from OnItemSelected. A
        /// type that isn't listed makes IndexOf return -1.
        /// </summary>
        public AlertWhenSelectItemModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                if (value == null && ItemsSource == null)
                    return;
                if (value == null)
                {
                    var nonePosition = ItemsSource.IndexOf(ItemsSource.FirstOrDefault(x => x.TrackingType == Core.Enums.AlertWhenType.None));
                    _spinner.SetSelection(nonePosition);
                    return;
                }
                var position = ItemsSource.IndexOf(ItemsSource.FirstOrDefault(x => x.TrackingType == value.TrackingType));
                _spinner.SetSelection(position);
                SelectedItemHandler?.Invoke(this, System.EventArgs.Empty);
            }
        }

        public ObservableCollection<AlertWhenSelectItemModel> ItemsSource
        {
            get => _itemsSource;
            set
            {
                // A null assignment is ignored, so the list stays non-null.
                if (value == null)
                    return;

                _itemsSource = value;
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Row 0 cannot be picked in the drop-down.
        /// </summary>
        public override bool IsEnabled(int position)
        {
            return position != 0;
        }

        public override AlertWhenSelectItemModel this[int index] => ItemsSource[index];

        public override int Count => ItemsSource.Count;

        public override long GetItemId(int position)
        {
            return position;
        }
        /// <summary>
        /// The closed spinner and its drop-down both inflate a new row from the same layout on
        /// every call; convertView is not reused.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, parent, Resource.Layout.alert_when_spiner_item);
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, parent, Resource.Layout.alert_when_spiner_item);
        }

        private View GetView(int position, ViewGroup parent, int layoutId)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(layoutId, parent, false);

            var currentItem = ItemsSource.ElementAt(position);

            TextView nameText = view.FindViewById<TextView>(Resource.Id.textView1);
            nameText.Text = currentItem.AlertWhenName;

            return view;
        }

        public void OnItemSelected(AdapterView parent, View view, int position, long id)
        {
            // Position 0 is skipped, so selecting the placeholder leaves SelectedItem unchanged.
            if (position == 0)
                return;
            SelectedItem = ItemsSource.ElementAt(position);
        }

        public void OnNothingSelected(AdapterView parent)
        {
        }
    }
}
