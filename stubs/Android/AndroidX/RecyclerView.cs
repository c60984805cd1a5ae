// Stand-in for AndroidX.RecyclerView: the list lays out the rows that fit its height (40 per
// item row of its layout height, else 12 rows), creating and binding a holder for each item on
// them, as the real one does when it lays out; the screen shows those rows.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
	public partial class RecyclerView : ViewGroup, Android.StandIn.IScreenList
	{
		public const int ScrollStateIdle = 0, ScrollStateDragging = 1, ScrollStateSettling = 2;
		public const int Horizontal = 0, Vertical = 1;
		public const int RowHeight = 40, DefaultRows = 12;
		public const int NoPosition = -1;

		Adapter adapter;
		LayoutManager layoutManager;
		readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
		readonly Dictionary<int, ViewHolder> bound = new Dictionary<int, ViewHolder>();
		readonly Dictionary<int, Stack<ViewHolder>> pool = new Dictionary<int, Stack<ViewHolder>>();
		int anchor;
		/// <summary>Whether the list was scrolled since its adapter was set (a list stacked from its end stays at its end till then).</summary>
		bool scrolled;
		int knownCount;
		bool layoutPending;

		public RecyclerView(Context context) : base(context) { }
		public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>How many rows fit on the screen.</summary>
		public int VisibleRowCount => LayoutParameters != null && LayoutParameters.Height > 0 ? Math.Max(1, LayoutParameters.Height / RowHeight) : DefaultRows;
		public override int MeasuredHeight => LayoutParameters != null && LayoutParameters.Height > 0 ? LayoutParameters.Height : DefaultRows * RowHeight;

		public void SetAdapter(Adapter newAdapter)
		{
			adapter?.Detach(this);
			foreach (var holder in bound.Values)
				RemoveView(holder.ItemView);
			bound.Clear();
			pool.Clear();
			adapter = newAdapter;
			anchor = 0;
			scrolled = false;
			knownCount = 0;
			if (adapter != null)
			{
				adapter.Attach(this);
				adapter.OnAttachedToRecyclerView(this);
				knownCount = adapter.ItemCount;
			}
			RequestLayout();
		}

		public Adapter GetAdapter() => adapter;
		public void SetLayoutManager(LayoutManager manager)
		{
			layoutManager = manager;
			if (manager != null)
				manager.Owner = this;
			RequestLayout();
		}
		public LayoutManager GetLayoutManager() => layoutManager;
		/// <summary>
		/// ScrollToPosition and Layout here call no listener, while the real list reports scrolls
		/// through OnScrolled and OnScrollStateChanged.
		/// </summary>
		public void AddOnScrollListener(OnScrollListener listener) => scrollListeners.Add(listener);
		public void RemoveOnScrollListener(OnScrollListener listener) => scrollListeners.Remove(listener);
		public void ClearOnScrollListeners() => scrollListeners.Clear();
		/// <summary>
		/// Stored only; layout here does not read it.
		/// </summary>
		public void SetHasFixedSize(bool hasFixedSize) => HasFixedSize = hasFixedSize;
		public bool HasFixedSize { get; set; }

		public override void RequestLayout()
		{
			if (layoutPending)
				return;
			layoutPending = true;
			Post(() => { layoutPending = false; Layout(); });
		}

		/// <summary>Row of each position, by the layout manager's spans.</summary>
		int[] Rows(int count)
		{
			var rows = new int[count];
			int span = layoutManager is GridLayoutManager grid ? grid.SpanCount : 1;
			int row = 0, used = 0;
			for (int i = 0; i < count; i++)
			{
				// A span size above the span count is cut to it and one below 1 becomes 1; the
				// real GridLayoutManager throws when an item needs more spans than it has.
				int size = layoutManager is GridLayoutManager g && g.Lookup != null ? Math.Min(span, Math.Max(1, g.Lookup.GetSpanSize(i))) : 1;
				if (used + size > span)
				{
					row++;
					used = 0;
				}
				rows[i] = row;
				used += size;
			}
			return rows;
		}

		/// <summary>The positions on the screen: the rows from the anchor's row that fit its height.</summary>
		List<int> VisiblePositions(int count)
		{
			var result = new List<int>();
			if (count == 0 || layoutManager == null)
				return result;
			anchor = Math.Max(0, Math.Min(anchor, count - 1));
			var rows = Rows(count);
			if (!scrolled && layoutManager is LinearLayoutManager { StackFromEnd: true })
				anchor = Array.IndexOf(rows, Math.Max(0, rows[count - 1] - VisibleRowCount + 1));
			int first = rows[anchor], last = first + VisibleRowCount - 1;
			for (int i = 0; i < count; i++)
				if (rows[i] >= first && rows[i] <= last)
					result.Add(i);
			return result;
		}

		void Layout()
		{
			if (adapter == null || layoutManager == null)
				return;
			int count = adapter.ItemCount;
			knownCount = count;
			var positions = VisiblePositions(count);
			foreach (var holder in bound.Values)
			{
				RemoveView(holder.ItemView);
				if (!pool.TryGetValue(holder.ItemViewType, out var stack))
					pool[holder.ItemViewType] = stack = new Stack<ViewHolder>();
				stack.Push(holder);
			}
			bound.Clear();
			foreach (var position in positions)
			{
				if (position >= count)
					break;
				int type = adapter.GetItemViewType(position);
				var holder = pool.TryGetValue(type, out var stack) && stack.Count > 0 ? stack.Pop() : adapter.OnCreateViewHolder(this, type);
				holder.ItemViewType = type;
				holder.Position = position;
				holder.Owner = adapter;
				bound[position] = holder;
				AddView(holder.ItemView);
				// Each layout binds again every row on the screen, unchanged ones too, and a
				// position may get another holder from the pool, whereas the real list keeps an
				// unchanged row's holder bound.
				adapter.OnBindViewHolder(holder, position, new List<Java.Lang.Object>());
			}
		}

		public ViewHolder FindViewHolderForAdapterPosition(int position) => bound.TryGetValue(position, out var holder) ? holder : null;

		public void ScrollToPosition(int position)
		{
			if (adapter == null)
				return;
			int count = adapter.ItemCount;
			if (count == 0 || position < 0 || position >= count)
				return;
			var rows = Rows(count);
			if (!scrolled && layoutManager is LinearLayoutManager { StackFromEnd: true })
				anchor = Array.IndexOf(rows, Math.Max(0, rows[count - 1] - VisibleRowCount + 1));
			scrolled = true;
			anchor = Math.Max(0, Math.Min(anchor, count - 1));
			int first = rows[anchor], rows_ = VisibleRowCount;
			int target = rows[position];
			if (target < first)
				anchor = Array.IndexOf(rows, target);
			else if (target > first + rows_ - 1)
				anchor = Array.IndexOf(rows, target - rows_ + 1);
			RequestLayout();
		}

		/// <summary>
		/// Jumps at once like ScrollToPosition; the real list animates the scroll over several
		/// frames.
		/// </summary>
		public void SmoothScrollToPosition(int position) => ScrollToPosition(position);

		/// <summary>The bound items of the range are bound again at once: with the payload a partial bind, without one a full one.</summary>
		internal void ItemsChanged(int start, int count, Java.Lang.Object payload)
		{
			Post(() =>
			{
				if (layoutPending || adapter == null)
					return;
				for (int position = start; position < start + count; position++)
					if (bound.TryGetValue(position, out var holder))
						adapter.OnBindViewHolder(holder, position, payload == null ? new List<Java.Lang.Object>() : new List<Java.Lang.Object> { payload });
			});
		}

		internal void ItemsInserted(int start, int count)
		{
			if (knownCount > 0 && start <= anchor)
				anchor += count;
			knownCount += count;
			RequestLayout();
		}

		internal void ItemsRemoved(int start, int count)
		{
			if (start < anchor)
				anchor -= Math.Min(count, anchor - start);
			knownCount -= count;
			RequestLayout();
		}

		IEnumerable<IList<(int position, View view)>> Android.StandIn.IScreenList.VisibleRows()
		{
			if (adapter == null || layoutManager == null)
				yield break;
			var rows = Rows(Math.Max(0, bound.Keys.DefaultIfEmpty(-1).Max() + 1));
			foreach (var group in bound.OrderBy(b => b.Key).GroupBy(b => b.Key < rows.Length ? rows[b.Key] : b.Key))
				yield return group.Select(b => (b.Key, b.Value.ItemView)).ToList();
		}

		View Android.StandIn.IScreenList.ShowItem(int position)
		{
			if (!bound.ContainsKey(position))
			{
				ScrollToPosition(position);
				Looper.MainLooper.RunUntilIdle();
			}
			return FindViewHolderForAdapterPosition(position)?.ItemView;
		}

		public abstract partial class Adapter : Java.Lang.Object
		{
			readonly List<RecyclerView> views = new List<RecyclerView>();
			internal void Attach(RecyclerView view) => views.Add(view);
			internal void Detach(RecyclerView view) { views.Remove(view); OnDetachedFromRecyclerView(view); }

			public abstract int ItemCount { get; }
			public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
			public abstract void OnBindViewHolder(ViewHolder holder, int position);
			/// <summary>A bind with the payloads of the changes since the last one; none means a full bind.</summary>
			public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);
			public virtual int GetItemViewType(int position) => 0;
			public virtual long GetItemId(int position) => -1;
			public bool HasStableIds { get; set; }
			public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView) { }
			public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView) { }

			/// <summary>Raised on every change the adapter notifies (a ViewPager2 lays its page out again).</summary>
			internal event Action Changed;

			public void NotifyDataSetChanged() { foreach (var v in views) { v.knownCount = ItemCount; v.RequestLayout(); } Changed?.Invoke(); }
			public void NotifyItemChanged(int position) => NotifyItemRangeChanged(position, 1, null);
			public void NotifyItemChanged(int position, Java.Lang.Object payload) => NotifyItemRangeChanged(position, 1, payload);
			public void NotifyItemRangeChanged(int positionStart, int itemCount) => NotifyItemRangeChanged(positionStart, itemCount, null);
			public void NotifyItemRangeChanged(int positionStart, int itemCount, Java.Lang.Object payload) { foreach (var v in views) v.ItemsChanged(positionStart, itemCount, payload); Changed?.Invoke(); }
			public void NotifyItemInserted(int position) => NotifyItemRangeInserted(position, 1);
			public void NotifyItemRangeInserted(int positionStart, int itemCount) { foreach (var v in views) v.ItemsInserted(positionStart, itemCount); Changed?.Invoke(); }
			public void NotifyItemRemoved(int position) => NotifyItemRangeRemoved(position, 1);
			public void NotifyItemRangeRemoved(int positionStart, int itemCount) { foreach (var v in views) v.ItemsRemoved(positionStart, itemCount); Changed?.Invoke(); }
			/// <summary>
			/// Treated as a full data change, so the anchor is not moved with the item, unlike the
			/// real list, which shifts just the moved row.
			/// </summary>
			public void NotifyItemMoved(int fromPosition, int toPosition) => NotifyDataSetChanged();
		}

		public abstract partial class ViewHolder : Java.Lang.Object
		{
			/// <summary>
			/// Same message as the real ViewHolder, but raised as a .NET ArgumentNullException
			/// rather than the Java IllegalArgumentException of the real one.
			/// </summary>
			protected ViewHolder(View itemView) { ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView), "itemView may not be null"); }
			public View ItemView { get; }
			/// <summary>The item's position (the old name of LayoutPosition).</summary>
			public int Position { get; internal set; } = NoPosition;
			internal Adapter Owner { get; set; }
			public int ItemViewType { get; internal set; }
			/// <summary>The item's position, or NoPosition once it is no longer bound.</summary>
			public int AdapterPosition => Owner == null ? NoPosition : Position;
			public int LayoutPosition => Position;
			public int BindingAdapterPosition => AdapterPosition;
			public int AbsoluteAdapterPosition => AdapterPosition;
		}

		public abstract partial class OnScrollListener : Java.Lang.Object
		{
			public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
			public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
		}

		public abstract partial class LayoutManager : Java.Lang.Object
		{
			internal RecyclerView Owner { get; set; }

			/// <summary>Where the list is scrolled to: its first item on the screen.</summary>
			public virtual Java.Lang.Object OnSaveInstanceState() => new SavedState(Owner?.anchor ?? 0);

			public virtual void OnRestoreInstanceState(Java.Lang.Object state)
			{
				if (state is SavedState saved && Owner != null)
				{
					Owner.anchor = saved.Anchor;
					Owner.scrolled = true;
					Owner.RequestLayout();
				}
			}

			sealed class SavedState : Java.Lang.Object
			{
				internal SavedState(int anchor) { Anchor = anchor; }
				internal int Anchor { get; }
			}
		}
	}

	public partial class LinearLayoutManager : RecyclerView.LayoutManager
	{
		public const int Vertical = 1, Horizontal = 0;
		public LinearLayoutManager(Context context) { }
		public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }
		/// <summary>
		/// Rows ignores Orientation and ReverseLayout: items run in rows from the first, top-down,
		/// even for a horizontal or reversed layout manager.
		/// </summary>
		public int Orientation { get; set; } = Vertical;
		public bool ReverseLayout { get; set; }
		/// <summary>Whether the list fills from its end: the last items are the ones on the screen.</summary>
		public bool StackFromEnd { get; set; }
		/// <summary>Whether the items run right to left.</summary>
		protected virtual bool IsLayoutRTL => false;
	}

	public partial class GridLayoutManager : LinearLayoutManager
	{
		public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
		public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout) { SpanCount = spanCount; }
		/// <summary>The grid of a layout's app:spanCount and android:orientation.</summary>
		public GridLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context)
		{
			// Only spanCount and orientation are read from the layout; the real constructor also
			// applies reverseLayout and stackFromEnd from it.
			SpanCount = int.TryParse(attrs?.GetAttributeValue("http://schemas.android.com/apk/res-auto", "spanCount"), out var span) ? span : 1;
			if (attrs?.GetAttributeValue(Android.StandIn.AttributeSet.AndroidNamespace, "orientation") == "horizontal")
				Orientation = Horizontal;
		}
		/// <summary>
		/// Any value is accepted; the real setter throws for a span count below 1, and here a value
		/// of 0 puts each item on a row of its own.
		/// </summary>
		public int SpanCount { get; set; }
		internal SpanSizeLookup Lookup { get; private set; }
		public void SetSpanSizeLookup(SpanSizeLookup lookup) => Lookup = lookup;

		public abstract partial class SpanSizeLookup : Java.Lang.Object
		{
			public abstract int GetSpanSize(int position);
		}
	}
}
