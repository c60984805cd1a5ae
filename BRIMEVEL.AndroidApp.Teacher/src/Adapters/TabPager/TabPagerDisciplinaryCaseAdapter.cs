/*
 * Supplies view-based pager pages for two screens, building each page only the first time the
 * pager asks for its position and caching it by position. InstantiateItem runs a construction
 * delegate set up in the constructor when the slot is empty, then attaches the cached view.
 * DestroyItem only detaches the view, so a page keeps its state when the pager brings it back. The
 * page count and header titles come from the string list passed in, while each cache starts with
 * three empty slots.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Fragment = AndroidX.Fragment.App.Fragment;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp;
using Newtonsoft.Json;
using View = Android.Views.View;
using BRIMEVEL.AndroidApp.Teacher.Screens.StudentDetails;


namespace BRIMEVEL.AndroidApp.Teacher.Adapters.TabPager
{
    public class TabPagerDisciplinaryCaseAdapter : PagerAdapter
    {
        /// <summary>
        /// Built in the constructor so it can capture the activity and the title list; it is
        /// invoked only when a slot is still empty.
        /// </summary>
        Action<ViewGroup, int> act;

        List<string> list;
        /// <summary>
        /// True once every page slot has been instantiated at least once; it does not check whether
        /// a case model has been reported for each tab.
        /// </summary>
        public bool DataSetted { get { return Tabs.TrueForAll(x => x != null); } }
        public List<FragDisciplinaryTabItemModel> Tabs = new List<FragDisciplinaryTabItemModel> { null, null, null };
        public TabPagerDisciplinaryCaseAdapter(Activity context, List<TitleModel> items, List<string> list)
        {
            this.list = list;

            act = delegate (ViewGroup container, int position)
            {
                var view = LayoutInflater.From(container.Context).Inflate(Resource.Layout.row_frag_disciplinary_tab_item, container, false);
                // Each tab gets its own copy of the title list, so adding or removing entries in
                // one tab's list does not reach the others.
                FragDisciplinaryTabItem tabItem = new FragDisciplinaryTabItem(context, new List<TitleModel>(items), position, view);
                Tabs[position] = new FragDisciplinaryTabItemModel() { TabItem = tabItem };
                tabItem.OnTabValuesChanged += delegate (StudentDisciplinaryCaseModel model)
                {
                    // Keeps the latest model reported by this tab in its slot, so callers can read
                    // every tab's values from Tabs.
                    Tabs[position].DisciplinaryCaseModel = model;
                };
            };
        }


        public override int Count
        {
            get
            {
                return list.Count;
            }
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            // InstantiateItem returns the page view itself as the key, so an identity comparison
            // is enough.
            return view == @object;
        }
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (Tabs[position] == null)
            {
                act.Invoke(container, position);
            }
            container.AddView(Tabs[position].TabItem.View);
            return Tabs[position].TabItem.View;
        }

        public string GetHeaderTitle(int position)
        {
            return list[position];
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            // The cached slot is left intact, so the next InstantiateItem for this position
            // reattaches the same view instead of building a new one.
            container.RemoveView((View)@object);
        }
    }

    public class TabPagerStudentDetailsAdapter : PagerAdapter
    {
        List<string> list;
        Action<ViewGroup, int> act;
        public bool DataSetted { get { return Views.TrueForAll(x => x != null); } }
        List<FragStudentDetails> Views = new List<FragStudentDetails> { null, null, null };
        public TabPagerStudentDetailsAdapter(Activity context, StudentModel model, List<string> list)
        {
            this.list = list;
            act = delegate(ViewGroup container,int position)
            {
                var view = LayoutInflater.From(container.Context).Inflate(Resource.Layout.row_frag_student_details, container, false);
                // Every page receives the same student model and differs only by its position.
                var ProfileView = new FragStudentDetails(model, position, view);
                Views[position] = ProfileView;
            };
        }


        public override int Count
        {
            get
            {
                return list.Count;
            }
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            return view == @object;
        }
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (Views[position] == null)
            {
                act.Invoke(container, position);
            }
            container.AddView(Views[position].View);
            return Views[position].View;
        }

        public string GetHeaderTitle(int position)
        {
            return list[position];
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView((View)@object);
        }
    }
}
