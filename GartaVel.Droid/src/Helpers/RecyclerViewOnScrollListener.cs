/*
 * Scroll listener for a RecyclerView with a linear layout manager that raises LoadMoreEvent when a
 * scroll that is not upward reaches the end of the adapter's items, passing the current item
 * count.
 */
using Android.Support.V7.Widget;

namespace GartaVel.Droid.Helpers
{
    public class RecyclerViewOnScrollListener : RecyclerView.OnScrollListener
    {
        public delegate void LoadMoreEventHandler(RecyclerView sender, int indexLastItem);
        public event LoadMoreEventHandler LoadMoreEvent;
        
        private LinearLayoutManager LayoutManager;
        private bool _isLoading;

        public RecyclerViewOnScrollListener(LinearLayoutManager layoutManager)
        {
            LayoutManager = layoutManager;
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);

            // Negative dy, which is an upward scroll, never triggers loading; zero and positive dy
            // continue.
            if (dy < 0)
            {
                return;
            }

            var visibleItemCount = recyclerView.ChildCount;
            var totalItemCount = recyclerView.GetAdapter().ItemCount;
            var firstVisibleItemIndex = LayoutManager.FindFirstVisibleItemPosition();

            if (!_isLoading)
            {
                _isLoading = true;
                // Example: 5 attached children starting at first index 15 with 20 items gives 20
                // >= 20, so the event fires with 20. A first index of -1 means no item is visible
                // and blocks the event.
                if (visibleItemCount + firstVisibleItemIndex >= totalItemCount && firstVisibleItemIndex >= 0)
                {
                    LoadMoreEvent(recyclerView, totalItemCount);
                }

                _isLoading = false;
            }
        }
    }
}
