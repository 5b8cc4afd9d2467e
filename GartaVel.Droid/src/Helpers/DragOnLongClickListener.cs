/*
 * Long-click listener that passes its bound RecyclerView view holder to a drag-start callback, so
 * a long press on the item starts a drag.
 */
using Android.Support.V7.Widget;
using Java.Lang;
using GartaVel.Droid.Interfaces;
using Object = Java.Lang.Object;
using View = Android.Views.View;

namespace GartaVel.Droid.Helpers
{
    public class DragOnLongClickListener : Object, View.IOnLongClickListener
    {
        private readonly RecyclerView.ViewHolder _holder;
        private readonly IOnDragStartListener _onDragStartListener;

        public DragOnLongClickListener(RecyclerView.ViewHolder holder, IOnDragStartListener onDragStartListener)
        {
            _holder = holder;
            _onDragStartListener = onDragStartListener;
        }

        public bool OnLongClick(View v)
        {
            _onDragStartListener.OnStartDrag(_holder);
            // Returning false reports the long click as not consumed.
            return false;
        }
    }
}
