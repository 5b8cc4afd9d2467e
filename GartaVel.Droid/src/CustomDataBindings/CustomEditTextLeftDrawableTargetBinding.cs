using Android.Widget;
using MvvmCross.Binding.Bindings.Target;

namespace GartaVel.Droid.CustomDataBindings
{
    /// <summary>
    /// Shows the drawable with the bound resource id at the left of the field; 0 removes it.
    /// </summary>
    public class CustomEditTextLeftDrawableTargetBinding : MvxTargetBinding<EditText, int>
    {
        public CustomEditTextLeftDrawableTargetBinding(EditText target) : base(target)
        {
        }

        protected override void SetValue(int value)
        {
            Target.SetCompoundDrawablesWithIntrinsicBounds(value, 0, 0, 0);
        }
    }
}
