/*
 * Shows the Scores list in a vertical RecyclerView through SkillsChartAdapter. Scores must be set
 * before the view is created, because it is handed to the adapter only once, in OnCreateView.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Models;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments.HomeTabPager
{
    public class FragmentScoresChart : Fragment
    {
        public List<ChartScoreDetailsModel> Scores { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.frag_chart_score, container, false);
            var rv = view.FindViewById<RecyclerView>(Resource.Id.rv_score);
            rv.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false));

            // These new parameters replace whatever layout parameters the inflated layout gave the
            // list.
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            // The margins are 32 raw pixels on the left and right, not density-independent units,
            // so the inset looks narrower on denser screens.
            layoutParams.SetMargins(32, 0, 32, 0);
            rv.LayoutParameters = layoutParams;

            var adapter = new SkillsChartAdapter(Context, Scores);
            rv.SetAdapter(adapter);
            return view;
        }
    }
}
