/*
 * A custom MvvmCross target binding that writes a bound Color to a CustomTextView.
 */
using System.Reflection;
using Android.Graphics;
using GartaVel.Droid.CustomViews;
using MvvmCross.Binding.Bindings.Target;

namespace GartaVel.Droid.CustomDataBindings
{
    /// <summary>
    /// Sets the text colour of a CustomTextView.
    /// </summary>
    public class CustomTextViewColorTargetBinding : MvxTargetBinding<CustomTextView, Color>
    {
        /// <summary>
        /// Takes the target as object and casts it, so binding it to any other view type throws
        /// here.
        /// </summary>
        public CustomTextViewColorTargetBinding(object target, PropertyInfo targetPropertyInfo) : base((CustomTextView)target)
        {
        }

        protected override void SetValue(Color value)
        {
            Target.TextColor = value;
        }
    }
}
