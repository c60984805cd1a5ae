// Stand-in for the rest of Android.Widget: each widget keeps its state (text, error, input type,
// checked, progress, image, selection) for the device's screen and raises its events when the
// device taps or types; a Spinner makes a view for each item of its adapter; Toast records its
// text on the device; TabHost hosts its tabs' activities.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
	public partial class TextView
	{
		public string Error { get; set; }
		public Android.Text.InputTypes InputType { get; set; } = Android.Text.InputTypes.ClassText;
		public Paint Paint { get; } = new Paint();
		public int SelectionStart { get; internal set; }
		public int SelectionEnd { get; internal set; }
		public string ImeActionLabel { get; private set; }
		public Android.Views.InputMethods.ImeAction ImeActionId { get; private set; }

		public event EventHandler<Android.Text.AfterTextChangedEventArgs> AfterTextChanged;
		public event EventHandler<Android.Text.TextChangedEventArgs> BeforeTextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;

		partial void TextChanging(string before, string after) => BeforeTextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(before));
		partial void TextChangedAfter() => AfterTextChanged?.Invoke(this, new Android.Text.AfterTextChangedEventArgs(Text));

		/// <summary>
		/// Only the list's default colour is kept here; Android keeps the whole state list and
		/// picks the colour from the view's current state.
		/// </summary>
		public void SetTextColor(Android.Content.Res.ColorStateList colors) => SetTextColor(new Color(colors.DefaultColor));
		/// <summary>
		/// Replaces the layout parameters, keeping their width or WrapContent if there are none;
		/// Android's setHeight instead fixes the view's minimum and maximum height and leaves the
		/// layout parameters alone.
		/// </summary>
		public void SetHeight(int pixels) => LayoutParameters = new ViewGroup.LayoutParams(LayoutParameters?.Width ?? ViewGroup.LayoutParams.WrapContent, pixels);
		public void SetImeActionLabel(string label, Android.Views.InputMethods.ImeAction actionId) { ImeActionLabel = label; ImeActionId = actionId; }

		public partial class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId) { Handled = handled; ActionId = actionId; }
			public bool Handled { get; set; }
			public Android.Views.InputMethods.ImeAction ActionId { get; }
		}
	}

	public partial class EditText
	{
		public void SetSelection(int start, int stop)
		{
			// Only a negative start or a stop past the end is checked here, both with the same
			// "ends beyond length" message; Android also rejects a start past the end or a
			// negative stop.
			if (start < 0 || stop > Text.Length)
				throw new Java.Lang.IndexOutOfBoundsException("setSpan (" + start + " ... " + stop + ") ends beyond length " + Text.Length);
			SelectionStart = start;
			SelectionEnd = stop;
		}
		public void SelectAll() => SetSelection(0, Text.Length);
	}

	public partial class AutoCompleteTextView : EditText
	{
		public AutoCompleteTextView(Context context) : base(context) { }
		public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context) { }
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class ImageView
	{
		public Drawable Drawable { get; private set; }
		public Color? ColorFilter { get; private set; }

		partial void ImageResourceSet(int resId) => Drawable = resId == 0 ? null : new Drawable { ResourceId = resId };
		public void SetImageBitmap(Bitmap bm) { ImageResource = 0; Drawable = bm == null ? null : new BitmapDrawable(Context.Resources, bm); }
		public void SetImageDrawable(Drawable drawable) { ImageResource = drawable?.ResourceId ?? 0; Drawable = drawable; }
		public void SetImageURI(Android.Net.Uri uri)
		{
			ImageResource = 0;
			var path = ContentResolver.PathOf(uri);
			Drawable = path == null ? null : new BitmapDrawable(Context.Resources, BitmapFactory.DecodeFile(path)) { Source = uri.ToString() };
		}
		ScaleType scaleType = ScaleType.FitCenter;
		public void SetScaleType(ScaleType type) => scaleType = type;
		/// <summary>
		/// The mode is ignored in this stub, and only the colour is kept; Android applies the
		/// filter with the given Porter-Duff mode.
		/// </summary>
		public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = color;
		public void SetColorFilter(Color color) => ColorFilter = color;
		public void ClearColorFilter() => ColorFilter = null;

		public sealed partial class ScaleType : Java.Lang.Object
		{
			readonly string name;
			ScaleType(string name) { this.name = name; }
			public static ScaleType Center { get; } = new ScaleType("CENTER");
			public static ScaleType FitCenter { get; } = new ScaleType("FIT_CENTER");
			public static ScaleType FitXy { get; } = new ScaleType("FIT_XY");
			public override string ToString() => name;
		}
	}

	/// <summary>A progress value between Min and Max; the screen shows it as value/max.</summary>
	public partial class ProgressBar : View
	{
		int progress;
		public ProgressBar(Context context) : base(context) { }
		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Indeterminate = attrs?.GetAttributeValue(Android.StandIn.AttributeSet.AndroidNamespace, "indeterminate") != "false"
				&& attrs?.GetAttributeValue(null, "style")?.Contains("Horizontal") != true;
			if (int.TryParse(attrs?.GetAttributeValue(Android.StandIn.AttributeSet.AndroidNamespace, "max"), out var max))
				Max = max;
			if (int.TryParse(attrs?.GetAttributeValue(Android.StandIn.AttributeSet.AndroidNamespace, "progress"), out var p))
				progress = p;
		}
		public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
		{
			if (defStyleAttr == Android.Resource.Attribute.ProgressBarStyleHorizontal)
				Indeterminate = false;
		}

		/// <summary>
		/// Setting Max (or Min) here leaves the current progress as it is; Android's setMax pulls a
		/// progress above the new maximum down to it.
		/// </summary>
		public int Max { get; set; } = 100;
		public int Min { get; set; }
		public bool Indeterminate { get; set; } = true;
		public Drawable ProgressDrawable { get; set; }
		public Drawable IndeterminateDrawable { get; set; }
		public Android.Content.Res.ColorStateList IndeterminateTintList { get; set; }

		public virtual int Progress
		{
			get => progress;
			set
			{
				var clamped = Math.Max(Min, Math.Min(Max, value));
				if (clamped == progress)
					return;
				progress = clamped;
				OnProgressSet(false);
			}
		}

		/// <summary>
		/// The animate flag is ignored here, and the value is set at once through Progress; Android
		/// can animate the change.
		/// </summary>
		public void SetProgress(int value, bool animate) => Progress = value;
		internal virtual void OnProgressSet(bool fromUser) { }

		public override string ScreenState => Indeterminate ? "(busy)" : progress + "/" + Max;
	}

	public partial class SeekBar : ProgressBar
	{
		public SeekBar(Context context) : base(context) { Indeterminate = false; }
		public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { Indeterminate = false; }
		/// <summary>The theme's thumb, a plain colour, until the app sets one.</summary>
		public Drawable Thumb { get; set; } = new ColorDrawable(Color.Gray);

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
		public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch;
		public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;

		internal override void OnProgressSet(bool fromUser) => ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));

		/// <summary>The user drags the thumb to a value.</summary>
		internal void Drag(int value)
		{
			StartTrackingTouch?.Invoke(this, new StartTrackingTouchEventArgs(this));
			var clamped = Math.Max(Min, Math.Min(Max, value));
			if (clamped != Progress)
			{
				base.Progress = clamped;
				ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, clamped, true));
			}
			StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
		}

		public override int Progress
		{
			get => base.Progress;
			set => base.Progress = value;
		}

		public partial class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
			public SeekBar SeekBar { get; }
			public int Progress { get; }
			public bool FromUser { get; }
		}

		public partial class StartTrackingTouchEventArgs : EventArgs
		{
			public StartTrackingTouchEventArgs(SeekBar seekBar) { SeekBar = seekBar; }
			public SeekBar SeekBar { get; }
		}

		public partial class StopTrackingTouchEventArgs : EventArgs
		{
			public StopTrackingTouchEventArgs(SeekBar seekBar) { SeekBar = seekBar; }
			public SeekBar SeekBar { get; }
		}
	}

	/// <summary>A button with a checked state: a tap toggles it and raises CheckedChange.</summary>
	public abstract partial class CompoundButton : Button
	{
		bool isChecked;
		protected CompoundButton(Context context) : base(context) { }
		protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			isChecked = attrs?.GetAttributeValue(Android.StandIn.AttributeSet.AndroidNamespace, "checked") == "true";
		}

		public virtual bool Checked
		{
			get => isChecked;
			set
			{
				if (isChecked == value)
					return;
				isChecked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(this, value));
			}
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;
		public virtual void Toggle() => Checked = !Checked;
		internal override void OnClick() => Toggle();
		public override string ScreenState => (Checked ? "[x]" : "[ ]") + (string.IsNullOrEmpty(Text) ? "" : " \"" + Text + "\"");

		public partial class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(CompoundButton buttonView, bool isChecked) { ButtonView = buttonView; IsChecked = isChecked; }
			public CompoundButton ButtonView { get; }
			public bool IsChecked { get; }
		}
	}

	public partial class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context) { }
		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	/// <summary>A tap checks it; it does not uncheck itself (its group does that).</summary>
	public partial class RadioButton : CompoundButton
	{
		public RadioButton(Context context) : base(context) { }
		public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public override void Toggle()
		{
			if (!Checked)
				Checked = true;
		}
	}

	/// <summary>Keeps one of its radio buttons checked: checking one unchecks the others and raises CheckedChange with its id.</summary>
	public partial class RadioGroup : LinearLayout
	{
		bool updating;
		public RadioGroup(Context context) : base(context) { }
		public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public int CheckedRadioButtonId { get; private set; } = -1;
		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public override void AddView(View child, int index)
		{
			base.AddView(child, index);
			if (child is RadioButton radio)
			{
				if (radio.Checked)
					Select(radio.Id);
				radio.CheckedChange += (s, e) =>
				{
					if (e.IsChecked && !updating)
						Select(radio.Id);
				};
			}
		}

		void Select(int id)
		{
			updating = true;
			foreach (var radio in Children.OfType<RadioButton>())
				radio.Checked = radio.Id == id;
			updating = false;
			SetChecked(id);
		}

		void SetChecked(int id)
		{
			if (CheckedRadioButtonId == id)
				return;
			CheckedRadioButtonId = id;
			CheckedChange?.Invoke(this, new CheckedChangeEventArgs(this, id));
		}

		public partial class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(RadioGroup group, int checkedId) { Group = group; CheckedId = checkedId; }
			public RadioGroup Group { get; }
			public int CheckedId { get; }
		}
	}

	public partial class HorizontalScrollView : FrameLayout
	{
		public HorizontalScrollView(Context context) : base(context) { }
		public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class ScrollView
	{
		public int ScrollY { get; private set; }
		public void ScrollTo(int x, int y) => ScrollY = y;
		/// <summary>
		/// Only the scroll position is set, to int.MaxValue for Down and 0 otherwise; Android
		/// clamps it to the content's height, and its return value tells whether the scroll moved.
		/// </summary>
		public bool FullScroll(FocusSearchDirection direction) { ScrollY = direction == FocusSearchDirection.Down ? int.MaxValue : 0; return true; }
	}

	public partial class LinearLayout
	{
		public void SetGravity(GravityFlags gravity) => Gravity = gravity;
		public GravityFlags Gravity { get; set; }

		public new partial class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
			public float Weight { get; set; }
		}
	}

	public enum LayoutRules { LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15, StartOf = 16, EndOf = 17, AlignStart = 18, AlignEnd = 19, AlignParentStart = 20, AlignParentEnd = 21 }

	public partial class RelativeLayout
	{
		public const int True = -1;

		public new partial class LayoutParams : ViewGroup.MarginLayoutParams
		{
			readonly Dictionary<LayoutRules, int> rules = new Dictionary<LayoutRules, int>();
			public LayoutParams(int width, int height) : base(width, height) { }
			/// <summary>
			/// Rules are only stored here, and no layout reads them; Android's RelativeLayout
			/// places its children by them.
			/// </summary>
			public void AddRule(LayoutRules verb, int subject) => rules[verb] = subject;
		}
	}

	public partial class FrameLayout
	{
		public new partial class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public GravityFlags Gravity { get; set; }
		}
	}

	public enum ToastLength { Short = 0, Long = 1 }

	/// <summary>A toast is recorded on the device when shown; the screen prints the new ones.</summary>
	public partial class Toast : Java.Lang.Object
	{
		public Toast(Context context) { Context = context; }
		public Context Context { get; }
		public string Text { get; private set; }
		public ToastLength Duration { get; set; }
		public View View { get; set; }

		/// <summary>
		/// The duration is only stored, and Show records the toast on the device rather than
		/// displaying it for that long.
		/// </summary>
		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { Text = text, Duration = duration };
		public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.GetString(resId), duration);

		/// <summary>Its text, or the text of the views a custom toast shows.</summary>
		internal string Shown => Text ?? Android.StandIn.Device.TextOf(View);
		public void Show() => Android.StandIn.Device.Record(this);
	}

	public interface IAdapter : Android.Runtime.IJavaObject
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
		void RegisterDataSetObserver(Android.Database.DataSetObserver observer);
		void UnregisterDataSetObserver(Android.Database.DataSetObserver observer);
	}

	public interface IListAdapter : IAdapter { }

	public interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView(int position, View convertView, ViewGroup parent);
	}

	/// <summary>Holds the observers of an adapter and tells them when its data changes.</summary>
	public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		readonly List<Android.Database.DataSetObserver> observers = new List<Android.Database.DataSetObserver>();
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
		public void RegisterDataSetObserver(Android.Database.DataSetObserver observer) => observers.Add(observer);
		public void UnregisterDataSetObserver(Android.Database.DataSetObserver observer) => observers.Remove(observer);
		public virtual void NotifyDataSetChanged() { foreach (var o in observers.ToList()) o.OnChanged(); }
	}

	/// <summary>A list of items, each shown as the text of a TextView made from its layout (or the TextView of the given id in it).</summary>
	public partial class ArrayAdapter : BaseAdapter
	{
		readonly Context context;
		readonly int resource, textViewResourceId;
		int dropDownResource;
		protected readonly List<object> items = new List<object>();

		public ArrayAdapter(Context context, int resource) : this(context, resource, 0) { }
		public ArrayAdapter(Context context, int resource, int textViewResourceId) { this.context = context; this.resource = resource; this.textViewResourceId = textViewResourceId; dropDownResource = resource; }
		public override int Count => items.Count;
		public override Java.Lang.Object GetItem(int position) => items[position] as Java.Lang.Object ?? (items[position] == null ? null : new Java.Lang.String(items[position].ToString()));
		public override long GetItemId(int position) => position;
		public void SetDropDownViewResource(int resource) => dropDownResource = resource;

		public override View GetView(int position, View convertView, ViewGroup parent) => Make(position, convertView, parent, resource);
		public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Make(position, convertView, parent, dropDownResource);

		View Make(int position, View convertView, ViewGroup parent, int layout)
		{
			var view = convertView ?? LayoutInflater.From(context).Inflate(layout, parent, false);
			var text = textViewResourceId == 0 ? view as TextView : view.FindViewById<TextView>(textViewResourceId);
			if (text == null)
				throw new Java.Lang.IllegalStateException("ArrayAdapter requires the resource ID to be a TextView");
			text.Text = items[position]?.ToString() ?? "";
			return view;
		}
	}

	public partial class ArrayAdapter<T> : ArrayAdapter
	{
		public ArrayAdapter(Context context, int resource) : base(context, resource) { }
		public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource) { items.AddRange(objects.Cast<object>()); }
		public void Add(T item) { items.Add(item); NotifyDataSetChanged(); }
	}

	/// <summary>A view that shows an adapter's items: one view for each, kept as its children; the device taps them.</summary>
	public abstract partial class AdapterView : ViewGroup, Android.StandIn.IScreenList
	{
		IAdapter adapter;
		readonly Observer observer;
		protected AdapterView(Context context) : base(context) { observer = new Observer(this); }
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }

		public const int InvalidPosition = -1;
		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;
		public event EventHandler<NothingSelectedEventArgs> NothingSelected;

		public IAdapter RawAdapter
		{
			get => adapter;
			set
			{
				adapter?.UnregisterDataSetObserver(observer);
				adapter = value;
				adapter?.RegisterDataSetObserver(observer);
				OnAdapterSet();
				Rebuild();
			}
		}

		public int Count => adapter?.Count ?? 0;
		internal virtual void OnAdapterSet() { }
		internal virtual void Rebuild()
		{
			RemoveAllViews();
			if (adapter == null)
				return;
			for (int i = 0; i < adapter.Count; i++)
			{
				var view = MakeItemView(i);
				int position = i;
				view.Click += (s, e) => PerformItemClick(view, position, adapter.GetItemId(position));
				AddView(view);
			}
		}

		internal virtual View MakeItemView(int position) => adapter.GetView(position, null, this);

		public bool PerformItemClick(View view, int position, long id)
		{
			var handlers = ItemClick;
			handlers?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
			OnItemTapped(position);
			return handlers != null;
		}

		internal virtual void OnItemTapped(int position) { }
		internal void RaiseItemSelected(int position) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, GetChildAt(position), position, adapter?.GetItemId(position) ?? position));
		internal void RaiseNothingSelected() => NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));

		IEnumerable<IList<(int position, View view)>> Android.StandIn.IScreenList.VisibleRows()
		{
			for (int i = 0; i < ChildCount; i++)
				yield return new List<(int, View)> { (i, GetChildAt(i)) };
		}

		View Android.StandIn.IScreenList.ShowItem(int position) => GetChildAt(position);

		sealed class Observer : Android.Database.DataSetObserver
		{
			readonly AdapterView owner;
			public Observer(AdapterView owner) { this.owner = owner; }
			public override void OnChanged() => owner.Rebuild();
		}

		public partial class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public partial class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public partial class NothingSelectedEventArgs : EventArgs
		{
			public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
			public AdapterView Parent { get; }
		}
	}

	public abstract partial class AbsListView : AdapterView
	{
		protected AbsListView(Context context) : base(context) { }
		protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	/// <summary>One item selected at a time: setting the adapter selects the first item (ItemSelected comes on the looper, as after layout); tapping an item of its list selects it.</summary>
	public partial class Spinner : AdapterView
	{
		int selected = InvalidPosition;
		int reported = InvalidPosition;
		public Spinner(Context context) : base(context) { }
		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public ISpinnerAdapter Adapter { get => RawAdapter as ISpinnerAdapter; set => RawAdapter = value; }
		public int SelectedItemPosition => selected;
		public Java.Lang.Object SelectedItem => selected == InvalidPosition ? null : Adapter.GetItem(selected);

		internal override void OnAdapterSet()
		{
			selected = Count > 0 ? 0 : InvalidPosition;
			reported = InvalidPosition;
			Post(Report);
		}

		internal override View MakeItemView(int position) => Adapter.GetDropDownView(position, null, this);
		internal override void OnItemTapped(int position) => SetSelection(position);

		public void SetSelection(int position) => SetSelection(position, false);
		public void SetSelection(int position, bool animate)
		{
			if (position < 0 || position >= Count)
				return;
			selected = position;
			Post(Report);
		}

		/// <summary>Tells the listeners of a new selection once, as the layout pass after it does; an activity that finished before (as in its OnCreate) has no such pass.</summary>
		void Report()
		{
			if (selected == reported || Context is Android.App.Activity { IsFinishing: true })
				return;
			reported = selected;
			if (selected == InvalidPosition)
				RaiseNothingSelected();
			else
				RaiseItemSelected(selected);
		}

		internal override void Rebuild()
		{
			base.Rebuild();
			if (selected >= Count)
				selected = Count > 0 ? Count - 1 : InvalidPosition;
			else if (selected == InvalidPosition && Count > 0)
				selected = 0;
			Post(Report);
		}

		public override string ScreenState => selected == InvalidPosition ? "(none)" : "(selected " + selected + ")";
	}

	/// <summary>A search box: typing into it raises QueryTextChange.</summary>
	public partial class SearchView : LinearLayout
	{
		readonly EditText query;
		public SearchView(Context context) : this(context, null) { }
		public SearchView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			query = new EditText(context);
			query.TextChanged += (s, e) => QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, e.Text));
			AddView(query);
		}

		public string Query => query.Text;
		public bool Iconified { get; set; } = true;
		public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
		public override string ScreenState => "[" + Query + "]";

		public partial class QueryTextChangeEventArgs : EventArgs
		{
			public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; }
			public bool Handled { get; set; }
			public string NewText { get; }
		}
	}

	/// <summary>Tabs: each with an indicator view in the tab widget and an activity (run by the local activity manager) in the tab content frame.</summary>
	public partial class TabHost : FrameLayout
	{
		readonly List<TabSpec> tabs = new List<TabSpec>();
		int current = -1;
		Android.App.LocalActivityManager activityManager;

		public TabHost(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public TabWidget TabWidget => FindViewById<TabWidget>(Android.Resource.Id.Tabs);
		public FrameLayout TabContentView => FindViewById<FrameLayout>(Android.Resource.Id.Tabcontent);
		public event EventHandler<TabChangeEventArgs> TabChanged;

		public void Setup(Android.App.LocalActivityManager activityGroup) => activityManager = activityGroup;
		public TabSpec NewTabSpec(string tag) => new TabSpec(tag);
		public View CurrentView { get; private set; }

		public void AddTab(TabSpec tabSpec)
		{
			if (tabSpec.Indicator == null)
				throw new Java.Lang.IllegalArgumentException("you must specify a way to create the tab indicator.");
			if (tabSpec.ContentIntent == null)
				throw new Java.Lang.IllegalArgumentException("you must specify a way to create the tab content");
			tabs.Add(tabSpec);
			int index = tabs.Count - 1;
			tabSpec.Indicator.Click += (s, e) => CurrentTab = index;
			TabWidget.AddView(tabSpec.Indicator);
			if (current == -1)
				SetCurrentTab(0, false);
		}

		public int CurrentTab
		{
			get => current;
			set => SetCurrentTab(value, true);
		}

		void SetCurrentTab(int index, bool notify)
		{
			if (index < 0 || index >= tabs.Count || index == current)
				return;
			current = index;
			var spec = tabs[index];
			if (activityManager == null)
				throw new Java.Lang.IllegalStateException("Did you forget to call 'public void setup(LocalActivityManager activityGroup)'?");
			var content = activityManager.StartActivity(spec.Tag, spec.ContentIntent).DecorView;
			var frame = TabContentView;
			for (int i = 0; i < frame.ChildCount; i++)
				frame.GetChildAt(i).Visibility = ViewStates.Gone;
			if (content != null)
			{
				if (content.Parent == null)
					frame.AddView(content);
				content.Visibility = ViewStates.Visible;
			}
			CurrentView = content;
			var widget = TabWidget;
			for (int i = 0; i < widget.ChildCount; i++)
				widget.GetChildAt(i).Selected = i == index;
			if (notify)
				TabChanged?.Invoke(this, new TabChangeEventArgs(spec.Tag));
		}

		public partial class TabSpec : Java.Lang.Object
		{
			internal TabSpec(string tag) { Tag = tag; }
			public string Tag { get; }
			internal View Indicator { get; private set; }
			internal Intent ContentIntent { get; private set; }

			public TabSpec SetIndicator(View view) { Indicator = view; return this; }
			public TabSpec SetContent(Intent intent) { ContentIntent = intent; return this; }
		}

		public partial class TabChangeEventArgs : EventArgs
		{
			public TabChangeEventArgs(string tabId) { TabId = tabId; }
			public string TabId { get; }
		}
	}

	/// <summary>The tab indicators, shown on one row as items (a tap on an item selects its tab).</summary>
	public partial class TabWidget : LinearLayout, Android.StandIn.IScreenList
	{
		public TabWidget(Context context) : base(context) { }
		public TabWidget(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public View GetChildTabViewAt(int index) => GetChildAt(index);

		IEnumerable<IList<(int position, View view)>> Android.StandIn.IScreenList.VisibleRows()
		{
			if (ChildCount > 0)
				yield return Enumerable.Range(0, ChildCount).Select(i => (i, GetChildAt(i))).ToList();
		}

		View Android.StandIn.IScreenList.ShowItem(int position) => GetChildAt(position);
	}
}
