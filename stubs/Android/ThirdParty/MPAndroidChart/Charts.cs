// Stand-in for MPAndroidChart (MikePhil.Charting): the data classes keep their entries, and a chart
// keeps its data and settings; nothing is drawn, the screen shows the chart's entries as text,
// each value through its data set's formatter.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Views;

namespace MikePhil.Charting.Charts
{
	public partial class PieChart : ViewGroup
	{
		public PieChart(Context context) : base(context) { }
		public PieChart(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public MikePhil.Charting.Data.PieData Data { get; set; }
		public MikePhil.Charting.Components.Description Description { get; } = new MikePhil.Charting.Components.Description();
		public MikePhil.Charting.Animation.ChartAnimator Animator { get; } = new MikePhil.Charting.Animation.ChartAnimator();
		public bool RotationEnabled { get; set; } = true;
		public float HoleRadius { get; set; } = 50;
		public int TransparentCircleAlpha { get; private set; } = 100;
		public float CenterTextSize { get; private set; } = 12;
		public bool DrawEntryLabels { get; private set; } = true;
		public bool UsePercentValues { get; private set; }
		public bool TouchEnabled { get; private set; } = true;

		public void SetTransparentCircleAlpha(int alpha) => TransparentCircleAlpha = alpha;
		public void SetCenterTextSize(float size) => CenterTextSize = size;
		public void SetDrawEntryLabels(bool enabled) => DrawEntryLabels = enabled;
		public void SetUsePercentValues(bool enabled) => UsePercentValues = enabled;
		public void SetTouchEnabled(bool enabled) => TouchEnabled = enabled;
		public void AnimateXY(int durationMillisX, int durationMillisY) => Animator.AnimateXY(durationMillisX, durationMillisY);

		/// <summary>Each slice as "label value", or as a share of the whole when percent values are on.</summary>
		public override string ScreenState
		{
			get
			{
				var set = Data?.DataSet;
				if (set == null || set.Entries.Count == 0)
					return "(no chart data)";
				float total = set.Entries.Sum(e => e.Y);
				return string.Join(", ", set.Entries.Select(e =>
				{
					float value = UsePercentValues && total != 0 ? e.Y / total * 100 : e.Y;
					var text = set.ValueFormatter.GetFormattedValue(value);
					return string.IsNullOrEmpty(e.Label) ? text : e.Label + " " + text;
				}));
			}
		}
	}
}

namespace MikePhil.Charting.Components
{
	public partial class Description : Java.Lang.Object
	{
		public string Text { get; set; } = "Description Label";
	}
}

namespace MikePhil.Charting.Animation
{
	/// <summary>The chart's animation: with the virtual clock it reaches its end at once.</summary>
	public partial class ChartAnimator : Java.Lang.Object
	{
		public float PhaseX { get; private set; } = 1;
		public float PhaseY { get; private set; } = 1;
		/// <summary>
		/// Both durations are ignored and the phases stay at 1, whereas MPAndroidChart's
		/// ChartAnimator runs each phase from 0 up to 1 over its duration.
		/// </summary>
		public void AnimateXY(int durationMillisX, int durationMillisY) { PhaseX = 1; PhaseY = 1; }
	}
}

namespace MikePhil.Charting.Formatter
{
	public partial class ValueFormatter : Java.Lang.Object
	{
		/// <summary>As Java prints a float: 6 is "6.0".</summary>
		public virtual string GetFormattedValue(float value) =>
			value == Math.Floor(value) && !float.IsInfinity(value) ? value.ToString("0.0", CultureInfo.InvariantCulture) : value.ToString(CultureInfo.InvariantCulture);
	}
}

namespace MikePhil.Charting.Interfaces.Datasets
{
	public interface IDataSet : Android.Runtime.IJavaObject
	{
		string Label { get; }
		int EntryCount { get; }
	}

	public interface ILineDataSet : IDataSet { }
	public interface IPieDataSet : IDataSet { }
}

namespace MikePhil.Charting.Data
{
	public partial class Entry : Java.Lang.Object
	{
		public Entry() { }
		public Entry(float x, float y) { X = x; Y = y; }
		public Entry(float x, float y, Java.Lang.Object data) : this(x, y) { Data = data; }
		public float X { get; set; }
		public float Y { get; set; }
		public Java.Lang.Object Data { get; set; }
	}

	public partial class PieEntry : Entry
	{
		public PieEntry(float value, string label) : base(0, value) { Label = label; }
		public string Label { get; set; }
		public float Value => Y;
	}

	public abstract partial class DataSet<T> : Java.Lang.Object, MikePhil.Charting.Interfaces.Datasets.IDataSet where T : Entry
	{
		protected DataSet(IList<T> yVals, string label)
		{
			Entries = yVals?.ToList() ?? new List<T>();
			Label = label;
		}

		public List<T> Entries { get; }
		public string Label { get; set; }
		public int EntryCount => Entries.Count;
		public MikePhil.Charting.Formatter.ValueFormatter ValueFormatter { get; set; } = new MikePhil.Charting.Formatter.ValueFormatter();
		public float ValueTextSize { get; set; } = 17;
		public int Color { get; set; } = unchecked((int)0xff8ceaff);
		public IList<int> Colors { get; private set; } = new List<int> { unchecked((int)0xff8ceaff) };
		public bool DrawValues { get; private set; } = true;
		public void SetColors(params int[] colors) => Colors = colors.ToList();
		public void SetDrawValues(bool enabled) => DrawValues = enabled;
	}

	public partial class PieDataSet : DataSet<PieEntry>, MikePhil.Charting.Interfaces.Datasets.IPieDataSet
	{
		public PieDataSet(IList<PieEntry> yVals, string label) : base(yVals, label) { }
		public float SliceSpace { get; set; }
	}

	public partial class LineDataSet : DataSet<Entry>, MikePhil.Charting.Interfaces.Datasets.ILineDataSet
	{
		public LineDataSet(IList<Entry> yVals, string label) : base(yVals, label) { }
		public bool DashedLine { get; private set; }
		public int CircleColor { get; private set; }
		public Mode LineMode { get; private set; } = Mode.Linear;
		public void DisableDashedLine() => DashedLine = false;
		public void SetCircleColor(int color) => CircleColor = color;
		public void SetMode(Mode mode) => LineMode = mode;

		public sealed partial class Mode : Java.Lang.Object
		{
			readonly string name;
			Mode(string name) { this.name = name; }
			/// <summary>
			/// Only LINEAR exists in this stub; MPAndroidChart's LineDataSet.Mode also has STEPPED,
			/// CUBIC_BEZIER and HORIZONTAL_BEZIER.
			/// </summary>
			public static Mode Linear { get; } = new Mode("LINEAR");
			public override string ToString() => name;
		}
	}

	public partial class PieData : Java.Lang.Object
	{
		public PieData(PieDataSet dataSet) { DataSet = dataSet; }
		public PieDataSet DataSet { get; set; }
		public int ValueTextColor { get; private set; }
		/// <summary>
		/// The color stays on the data object alone in this stub; MPAndroidChart's
		/// ChartData.setValueTextColor hands it on to every data set it holds.
		/// </summary>
		public void SetValueTextColor(int color) => ValueTextColor = color;
	}
}
