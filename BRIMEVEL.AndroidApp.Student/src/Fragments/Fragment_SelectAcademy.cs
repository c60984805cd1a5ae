/*
 * A dialog that lists academies and switches to the one the user taps. The list is passed to
 * Instance, stored in a static field and serialized into the arguments, and OnCreate restores it
 * from there. A tap calls MultiBranchManage.ChangeAcademy with the academy id, branch id and
 * hosting activity, then dismisses the dialog.
 */
using Android;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using static BRIMEVEL.AndroidApp.Student.Adapters.ChildAdapter;

namespace BRIMEVEL.AndroidApp.Student.Fragments
{
    public class Fragment_SelectAcademy : DialogFragment
    {
        /// <summary>
        /// Bundle key for the JSON-serialized academy list.
        /// </summary>
        private static string ACADEMY = "BRIMEVEL.AndroidApp.Student.Fragments.Fragment_SelectAcademy.ACADEMY";

        /// <summary>
        /// Static, so the list is shared by every instance; the most recently created or restored
        /// dialog decides its contents.
        /// </summary>
        static List<AcademyModel> Academies;
        public delegate void BranchChangeHandler(string branchName);

        public static Fragment_SelectAcademy Instance(List<AcademyModel> academies)
        {
            Bundle b = new Bundle();
            // Assigned before the fragment exists; OnCreate later replaces it with the copy
            // deserialized from the arguments.
            Academies = academies;
            string json = JsonConvert.SerializeObject(academies);
            b.PutString(ACADEMY, json);
            var f = new Fragment_SelectAcademy();
            f.Arguments = b;
            return f;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var bundle = Arguments;
            string json = bundle.GetString(ACADEMY);
            Academies = JsonConvert.DeserializeObject<List<AcademyModel>>(json);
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
            View view = inflater.Inflate(Resource.Layout.cutom_dialog_select_academy, container, false);
            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recycler_view);

            var adapter = new AcademyAdapter(Context, Academies);

            recyclerView.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false));
            recyclerView.SetAdapter(adapter);

            adapter.OnClick += (academy) =>
            {
                // The dialog handles the switch itself instead of raising an event, then closes.
                MultiBranchManage.ChangeAcademy(academy.AcademyId, academy.BranchId, Activity);
                Dismiss();
            };
            return view;
        }

    }
}
