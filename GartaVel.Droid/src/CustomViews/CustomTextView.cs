/*
 * Text view whose TextColor and TextSize properties expose color and size as plain read-write
 * values, with size read and written in raw pixels.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Android.OS;
using Android.Runtime;

namespace GartaVel.Droid.CustomViews
{
    public class CustomTextView : TextView
    {
        public CustomTextView(Context context) : base(context)
        {
        }

        public CustomTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CustomTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public CustomTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected CustomTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Color TextColor
        {
            get => new Color(CurrentTextColor);
            set => SetTextColor(value);
        }

        public float TextSize
        {
            get => base.TextSize;
            // Writes in pixels to match the getter, which returns pixels. The base setter takes
            // scaled pixels, so 24 there becomes 48 px at a scaled density of 2, while here it
            // stays 24 px.
            set => SetTextSize(ComplexUnitType.Px, value);
        }
    }
}
