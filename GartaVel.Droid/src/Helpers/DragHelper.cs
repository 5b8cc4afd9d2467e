using System;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using GartaVel.Droid.Adapters;

namespace GartaVel.Droid.Helpers
{
	/// <summary>
	/// Moves a dragged watchlist row up or down through the adapter; a drag starts only from the
	/// row's handle. When a moved row is dropped, onDropped runs.
	/// </summary>
	public class DragHelper : ItemTouchHelper.Callback
	{
		private readonly WatchlistAdapter _adapter;
		private readonly Action _onDropped;
		private bool _isMoved;

		public DragHelper(WatchlistAdapter adapter, Action onDropped)
		{
			_adapter = adapter;
			_onDropped = onDropped;
		}

		public override bool IsLongPressDragEnabled => false;
		public override bool IsItemViewSwipeEnabled => false;

		public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
		{
			return MakeMovementFlags(ItemTouchHelper.Up | ItemTouchHelper.Down, 0);
		}

		public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
		{
			_adapter.OnItemMove(viewHolder.AdapterPosition, target.AdapterPosition);
			_isMoved = true;
			return true;
		}

		public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
		{
		}

		public override void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
		{
			base.ClearView(recyclerView, viewHolder);

			if (!_isMoved)
			{
				return;
			}

			_isMoved = false;
			_onDropped();
		}
	}
}
