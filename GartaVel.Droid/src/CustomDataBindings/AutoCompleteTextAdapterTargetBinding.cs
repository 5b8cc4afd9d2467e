/*
 * Connects the company adapter's SelectedItem to a view model property both ways. A value from the
 * model is written to the adapter, and the adapter's SelectedItemHandler event sends a new pick
 * back.
 */
using System;
using GartaVel.Core.Models;
using GartaVel.Droid.Adapters;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;

namespace GartaVel.Droid.CustomDataBindings
{
    /// <summary>
    /// Two-way binding of the company search adapter's selected item to a SelectCompanyItemModel.
    /// </summary>
    public class AutoCompleteTextAdapterTargetBinding : MvxTargetBinding<CompanyAdapter, SelectCompanyItemModel>
    {
        public AutoCompleteTextAdapterTargetBinding(CompanyAdapter target) : base(target)
        {
        }

        protected override void SetValue(SelectCompanyItemModel value)
        {
            Target.SelectedItem = value;
        }

        public override void SubscribeToEvents()
        {
            // With no adapter nothing is hooked; Dispose checks for null the same way before
            // unhooking.
            if (Target == null)
                return;

            Target.SelectedItemHandler += HandleValueChanged;
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
            // Only an explicit dispose unhooks the handler; the finalizer path leaves the adapter
            // alone.
            if (!isDisposing)
                return;
            if (Target != null)
                Target.SelectedItemHandler -= HandleValueChanged;
        }

        /// <summary>
        /// Passes the picked company back to the view model.
        /// </summary>
        void HandleValueChanged(object sender, EventArgs e)
        {
            // The sender is cast back with as, so the event must come from a CompanyAdapter; any
            // other sender gives null here and throws.
            FireValueChanged((sender as CompanyAdapter).SelectedItem);
        }
    }
}
