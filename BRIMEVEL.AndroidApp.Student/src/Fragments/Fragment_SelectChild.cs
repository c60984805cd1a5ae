/*
 * A dialog that lists a parent's children and reports which one was tapped. The list is stored in
 * a static field and as JSON in the arguments, and OnCreate rebuilds it so that a recreated
 * fragment still has it. Rows are shown with ChildAdapter inside the academy-selection layout.
 * Each tap is passed on through OnChildClick, and the dialog does not dismiss itself, so closing
 * it is up to the subscriber.
 */
using Android;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models.Parent;
using Newtonsoft.Json;
using Android.Widget;
using System.Collections.Generic;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Bumptech.Glide.Util;
using BRIMEVEL.AndroidApp.Student.Models;
using static BRIMEVEL.AndroidApp.Student.Adapters.ChildAdapter;

namespace BRIMEVEL.AndroidApp.Student.Fragments
{
    public class Fragment_SelectChild : DialogFragment
    {
        /// <summary>
        /// Bundle key for the JSON-serialized child list.
        /// </summary>
        private static string STUDENT = "BRIMEVEL.AndroidApp.Student.Fragments.Fragment_SelectChild.STUDENT";

        /// <summary>
        /// Static, shared by every instance; OnCreate overwrites it with the deserialized argument
        /// copy.
        /// </summary>
        private static List<ChildModel> Students;

        public event ChildClickHandler OnChildClick;

        public static Fragment_SelectChild Instance(List<ChildModel> students)
        {
            Bundle b = new Bundle();

            Students = students;

            string json = JsonConvert.SerializeObject(Students);
            b.PutString(STUDENT, json);


            var f = new Fragment_SelectChild();
            f.Arguments = b;
            return f;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var bundle = Arguments;

            string json = bundle.GetString(STUDENT);
            Students = JsonConvert.DeserializeObject<List<ChildModel>>(json);
        }

        public override void OnResume()
        {
            base.OnResume();

            Dialog.Window.Attributes.WindowAnimations = Resource.Style.Animation_Dialog;
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, -2);
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Reuses the academy dialog layout, which provides the recycler_view list.
            View view = inflater.Inflate(Resource.Layout.cutom_dialog_select_academy, container, false);
            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recycler_view);

            ChildAdapter adapter = new ChildAdapter(Context, Students);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false));
            recyclerView.SetAdapter(adapter);

            // Routes through a private handler so that subscribers attach to this dialog's event
            // instead of to the adapter.
            adapter.OnChildClick += Adapter_OnChildClick;
            return view;
        }

        private void Adapter_OnChildClick(ChildModel child)
        {
            // Does nothing if nobody subscribed to OnChildClick.
            OnChildClick?.Invoke(child);
        }
    }
}
