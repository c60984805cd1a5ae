/*
 * Shows a dialog offering up to two online-class options and reports the one the user picks
 * through the OnStart event. Instance stores the availability flags in static fields before
 * creating the fragment, and InitView reads them when the view is inflated. So Instance must run
 * before the dialog's view is created, and the flags are shared by every instance.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using static BRIMEVEL.AndroidApp.Teacher.Helpers.Utils;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    public class DialogFrag_OnlineClass : DialogFragment
    {
        static bool HasBBB, HasAdobe;

        /// <summary>
        /// Sets the shared static flags rather than fragment arguments, so a later call changes
        /// what any view not yet created will show.
        /// </summary>
        public static DialogFrag_OnlineClass Instance(bool hasBBB, bool hasAdobe)
        {
            HasBBB = hasBBB;
            HasAdobe = hasAdobe;
            DialogFrag_OnlineClass fragment = new DialogFrag_OnlineClass();
            return fragment;
        }

        Android.Views.View view;

        public event OnClick OnStart;
        /// <summary>
        /// Receives 1 for the layout_bbb option and 2 for the layout_adobe option.
        /// </summary>
        public delegate void OnClick(int type);


        #region override methods

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.fragment_dialog_onlineclass, container, false);
            InitView();
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            Dialog.Window.Attributes.WindowAnimations = Resource.Style.menuAnimFadeInOut;
            // Width is the screen width less 59; -2 is WRAP_CONTENT, so the height follows the
            // content.
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, -2);
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            return dialog;
        }

        private void InitView()
        {
            var layout_bbb = view.FindViewById<LinearLayout>(Resource.Id.layout_bbb);
            var layout_adobe = view.FindViewById<LinearLayout>(Resource.Id.layout_adobe);

            // A false flag leaves the option at whatever visibility the inflated layout gives it.
            if (HasBBB)
                layout_bbb.Visibility = ViewStates.Visible;

            if (HasAdobe)
                layout_adobe.Visibility = ViewStates.Visible;

            // Click handlers are attached to both options whatever their visibility; with no
            // subscriber the null-conditional call does nothing.
            layout_bbb.Click += (a, e) => { OnStart?.Invoke(1); };

            layout_adobe.Click += (a, e) => { OnStart?.Invoke(2); };
        }

        #endregion
    }
}
