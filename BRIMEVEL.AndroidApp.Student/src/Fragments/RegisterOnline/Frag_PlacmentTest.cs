/*
 * Inflates a two-button layout, gives both buttons the shared Iran Sans font and turns their
 * clicks into the OnOkClick and OnCancelClick events. The host fragment or activity decides what
 * each answer means by subscribing to these events.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;
using View = Android.Views.View;

namespace BRIMEVEL.AndroidApp.Student.Fragments.RegisterOnline
{
    class Frag_PlacmentTest : Fragment
    {
        private View view;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.Frag_techniqueswrite, container, false);
            InitWidget();
            GetDataAsync();
            return view;
        }

        private void GetDataAsync()
        {
        }

        private void InitWidget()
        {
            Button Btn_No = view.FindViewById<Button>(Resource.Id.Btn_No);
            Button Btn_Yes = view.FindViewById<Button>(Resource.Id.Btn_Yes);

            var typeface = FontSystem.Get_iran_sans(Activity);
            Btn_No.Typeface = typeface;
            Btn_Yes.Typeface = typeface;

            // Btn_No raises OnOkClick and Btn_Yes raises OnCancelClick. The null-conditional
            // Invoke makes a click do nothing when no handler is attached.
            Btn_No.Click += (s, e) => { OnOkClick?.Invoke(); };
            Btn_Yes.Click += (s, e) => { OnCancelClick?.Invoke(); };

        }

        public delegate void OnOkClickEvent();
        public event OnOkClickEvent OnOkClick;

        public delegate void OnCancelClickEvent();
        public event OnCancelClickEvent OnCancelClick;
    }
}
