/*
 * A custom MvvmCross target binding that writes a bound bool to a view's Enabled.
 */
using System.Reflection;
using Android.Views;
using MvvmCross.Binding.Bindings.Target;

namespace GartaVel.Droid.CustomDataBindings
{
    /// <summary>
    /// Enables or disables any view.
    /// </summary>
    public class EnabledViewTargetBinding : MvxTargetBinding<View, bool>
    {
        /// <summary>
        /// Takes the target as object and casts it; a target that is not a View throws.
        /// </summary>
        public EnabledViewTargetBinding(object target, PropertyInfo targetPropertyInfo) : base((View)target)
        {
        }

        protected override void SetValue(bool value)
        {
            Target.Enabled = value;
        }
    }
}
