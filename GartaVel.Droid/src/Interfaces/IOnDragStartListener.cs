/*
 * Declares a single callback that receives a support-library RecyclerView view holder.
 */
using Android.Support.V7.Widget;

namespace GartaVel.Droid.Interfaces
{
    public interface IOnDragStartListener
    {
        void OnStartDrag(RecyclerView.ViewHolder viewHolder);
    }
}
