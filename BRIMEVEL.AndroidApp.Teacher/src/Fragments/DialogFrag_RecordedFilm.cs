/*
 * Shows a dialog listing recorded-session URLs in a vertical RecyclerView. Instance keeps the list
 * in a static field, and InitView later hands it to RecordedUrlAdapter. So Instance has to be
 * called before the view is created, and the list is shared by all instances rather than kept in
 * fragment arguments. Sizing and the fade animation are applied in OnResume, once the dialog
 * window exists.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    public class DialogFrag_RecordedFilm : DialogFragment
    {
        static System.Collections.Generic.List<string> Urls;

        public static DialogFrag_RecordedFilm Instance(System.Collections.Generic.List<string> urls)
        {
            // The list reference itself is stored, so changes the caller makes to it before
            // InitView runs are seen by the adapter.
            Urls = urls;
            DialogFrag_RecordedFilm fragment = new DialogFrag_RecordedFilm();
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_dialog_recorded_film, container, false);
            InitView(view);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            Dialog.Window.Attributes.WindowAnimations = Resource.Style.menuAnimFadeInOut;
            // Width is the screen width less 59, and height -2 (WRAP_CONTENT) lets the dialog fit
            // its content.
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, -2);

        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            return dialog;
        }

        private void InitView(View view)
        {
            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            var adapter = new RecordedUrlAdapter(Activity, Urls);
            // The false argument lays items out top to bottom rather than reversed.
            var layoutManager = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);
            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.SetAdapter(adapter);
        }
    }
}
