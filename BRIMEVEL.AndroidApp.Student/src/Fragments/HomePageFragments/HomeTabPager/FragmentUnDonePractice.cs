/*
 * Shows the Practices calendar entries in a vertical list through EducationalCalendarsAdapter,
 * reusing the frag_chart_score layout and its rv_score list. Practices must be assigned before
 * OnCreateView runs, because it is passed to the adapter once and not read again.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Models.educationalCalendar;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments.HomeTabPager
{
    public class FragmentUnDonePractice : Fragment
    {

        public List<Calendar> Practices { get; set; }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.frag_chart_score, container, false);
            var rv = view.FindViewById<RecyclerView>(Resource.Id.rv_score);
            rv.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false));

            // Unlike the scores tab, this list keeps the layout's own margins.
            var adapter = new EducationalCalendarsAdapter(Context, Practices, Resource.Layout.grd_educational_calendar);
            rv.SetAdapter(adapter);
            return view;
        }
    }
}
