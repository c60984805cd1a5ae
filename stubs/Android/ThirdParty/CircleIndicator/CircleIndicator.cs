// Stand-in for CircleIndicator (Me.Relex.CircleIndicatorLib): one dot for each page of its
// ViewPager, the current page's dot filled; it follows the pager's page and its adapter's count.
using System.Linq;
using Android.Content;
using Android.Views;

namespace Me.Relex.CircleIndicatorLib
{
	public partial class CircleIndicator : Android.Widget.LinearLayout
	{
		AndroidX.ViewPager.Widget.ViewPager pager;

		public CircleIndicator(Context context) : base(context) { }
		public CircleIndicator(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public void SetViewPager(AndroidX.ViewPager.Widget.ViewPager viewPager) => pager = viewPager;

		public override string ScreenState
		{
			get
			{
				int count = pager?.Adapter?.Count ?? 0;
				return count == 0 ? null : string.Concat(Enumerable.Range(0, count).Select(i => i == pager.CurrentItem ? "●" : "○"));
			}
		}
	}
}
