/*
 * ItemTouchHelper callback that allows left and right swipes but no drags, and reports each swipe
 * direction to an adapter. When a different item is swiped, the adapter dismisses the item swiped
 * before it. A static flag set by the nested touch listener on a cancelled touch makes the next
 * direction conversion return 0 once. The item is not redrawn while it is dragged beyond half the
 * list width.
 */
using System;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Views;
using Java.Lang;
using GartaVel.Droid.Interfaces;
using Math = System.Math;
using Object = Java.Lang.Object;
using Orientation = Android.Widget.Orientation;

namespace GartaVel.Droid.Helpers
{
	public class SwipeHelper : ItemTouchHelper.Callback
	{
		private readonly IItemTouchHelperAdapter _adapter;

		/// <summary>
		/// Static, so every instance and the nested TouchHelper share it;
		/// ConvertToAbsoluteDirection reads it and resets it.
		/// </summary>
		public static bool swipeBack = false;
		private int lastPosition = -1;

		public SwipeHelper(IItemTouchHelperAdapter adapter)
		{
			_adapter = adapter;

		    IsSwipeEnabled = true;
		}

	    public override bool IsLongPressDragEnabled => false;
	    public override bool IsItemViewSwipeEnabled => IsSwipeEnabled;

        public bool IsSwipeEnabled { get; set; }

        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
		{
			var dragFlags = 0;
			var swipeFlags = ItemTouchHelper.Left | ItemTouchHelper.Right;

			return MakeMovementFlags(dragFlags, swipeFlags);
		}

	    public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
	    {
		    _adapter.OnItemSwipeDirection(viewHolder.AdapterPosition, direction);

		    // Example: swiping 3 and then 5 dismisses 3, while swiping 3 twice dismisses nothing;
		    // -1 means no earlier swipe.
		    if (lastPosition != -1 && lastPosition != viewHolder.AdapterPosition)
		    {
			    _adapter.OnItemDismiss(lastPosition);
		    }
		    lastPosition = viewHolder.AdapterPosition;
	    }

		public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
		{
			return false;
		}

		public override void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
		{
			// With a 1080 px wide list, an offset beyond 540 in either direction skips drawing the
			// child for that frame.
			if (Math.Abs(dX) > recyclerView.Width / 2)
			{
				return;
			}
			base.OnChildDraw(c, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
		}

		public override int ConvertToAbsoluteDirection(int flags, int layoutDirection)
		{
			if (swipeBack)
			{
				swipeBack = false;
				return 0;
			}
			return base.ConvertToAbsoluteDirection(flags, layoutDirection);
		}

		public class TouchHelper : Object, View.IOnTouchListener
		{
			public bool OnTouch(View v, MotionEvent e)
			{
				swipeBack = e.Action == MotionEventActions.Cancel;
				return false;
			}
		}
	}
}
