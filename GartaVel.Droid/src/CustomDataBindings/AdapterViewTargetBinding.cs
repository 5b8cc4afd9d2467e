/*
 * Bridges MvvmCross two-way binding to an AlertWhenAdapter's SelectedItem. SetValue writes source
 * values into the adapter, and the adapter's SelectedItemHandler event reports the user's choice
 * back through FireValueChanged. SubscribeToEvents attaches that handler after construction, and
 * Dispose detaches it.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using Android.Widget;
using GartaVel.Core.Models;
using GartaVel.Droid.Adapters;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;

namespace GartaVel.Droid.CustomDataBindings
{
    public class AdapterViewTargetBinding : MvxTargetBinding<AlertWhenAdapter,
        AlertWhenSelectItemModel>
    {
        IDisposable _subscription;
        public AdapterViewTargetBinding(AlertWhenAdapter target) : base(target)
        {
        }

        protected override void SetValue(AlertWhenSelectItemModel value)
        {
            Target.SelectedItem = value;
        }

        public override void SubscribeToEvents()
        {
            if (Target == null)
                return;

            Target.SelectedItemHandler += HandleValueChanged;
        }
        
        /// <summary>
        /// Two-way is the default, so a binding that names no mode both sets the selection and
        /// reads it back.
        /// </summary>
        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
            if (!isDisposing)
                return;
            // The target may be gone already, as SubscribeToEvents allows.
            if (Target != null)
                Target.SelectedItemHandler -= HandleValueChanged;
            _subscription?.Dispose();
            _subscription = null;
        }

        /// <summary>
        /// Reads the selection from the sender rather than Target, so the event must be raised with
        /// the adapter itself as sender; any other sender makes the cast null and the read throws.
        /// </summary>
        void HandleValueChanged(object sender, EventArgs e)
        {
            FireValueChanged((sender as AlertWhenAdapter).SelectedItem);
        }
    }
}
