using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace BRIMEVEL.AndroidApp.Teacher.Widgets
{
    /// <summary>
    /// A scrolling row of tab titles over a ViewPager: the titles of its first PageCount pages,
    /// with dividers between them. Tapping a title shows its page, and the title of the page shown
    /// takes the indicator colour.
    /// </summary>
    public class BRIMEVEL_SlidingTabScrollView : HorizontalScrollView
    {
        readonly LinearLayout tabStrip;
        ViewPager viewPager;
        int pageCount;

        public int[] SelectedIndicatorColors { get; set; }
        public int[] DeviderColors { get; set; }

        public BRIMEVEL_SlidingTabScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            tabStrip = new LinearLayout(context);
            AddView(tabStrip, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public ViewPager ViewPager
        {
            get => viewPager;
            set
            {
                // Set this before PageCount, which reads the pager's adapter and current item.
                // Each set adds another handler, and an earlier pager keeps its own.
                viewPager = value;
                viewPager.PageSelected += (s, e) => SelectTab(e.Position);
            }
        }

        /// <summary>
        /// Setting it builds the row of titles.
        /// </summary>
        public int PageCount
        {
            get => pageCount;
            set
            {
                // SelectedIndicatorColors must be set and non-empty first, and so must
                // DeviderColors when there are two or more pages. Three pages give five children:
                // title, divider, title, divider, title, with divider colours 0 and 1.
                pageCount = value;
                tabStrip.RemoveAllViews();
                for (int i = 0; i < pageCount; i++)
                {
                    if (i > 0)
                    {
                        var divider = new View(Context);
                        divider.SetBackgroundColor(new Color(DeviderColors[(i - 1) % DeviderColors.Length]));
                        tabStrip.AddView(divider, new LinearLayout.LayoutParams(1, ViewGroup.LayoutParams.MatchParent));
                    }
                    int position = i;
                    var title = new WelnenexTextView(Context) { Text = viewPager.Adapter.GetPageTitle(i) };
                    title.Click += (s, e) => viewPager.CurrentItem = position;
                    // Width 0 with weight 1 gives every title an equal share of the row.
                    tabStrip.AddView(title, new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1));
                }
                SelectTab(viewPager.CurrentItem);
            }
        }

        void SelectTab(int position)
        {
            // tab counts only the titles and skips the dividers, so child 2 is tab 1.
            for (int i = 0, tab = 0; i < tabStrip.ChildCount; i++)
            {
                if (tabStrip.GetChildAt(i) is TextView title)
                {
                    // Colours repeat: with two colours, tab 3 takes colour 1.
                    title.SetTextColor(tab == position ? new Color(SelectedIndicatorColors[tab % SelectedIndicatorColors.Length]) : Color.Gray);
                    tab++;
                }
            }
        }
    }
}
