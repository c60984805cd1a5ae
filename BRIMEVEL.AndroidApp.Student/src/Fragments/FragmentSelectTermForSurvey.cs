/*
 * A dialog that lists terms in a vertical RecyclerView with a slide-in animation and reports the
 * user's choice. The term list arrives as JSON in the arguments and is rebuilt in OnCreate.
 * OnAttach keeps the Context that OnCreateView later uses for the layout manager, adapter and
 * animation. A term click from the adapter is passed on through OnTermClick, and the cancel button
 * is passed on through BtnCancelClick. Closing the dialog is left to the subscribers.
 */
using Android;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using static BRIMEVEL.AndroidApp.Student.Adapters.SelectTermAdapter;
using Android.Views.Animations;

namespace BRIMEVEL.AndroidApp.Student.Fragments
{
    public class FragmentSelectTermForSurvey : DialogFragment
    {
        private List<TermInstituteModel> terms;
        /// <summary>
        /// Captured in OnAttach, which the fragment lifecycle runs before OnCreateView reads it.
        /// </summary>
        private Context context;
        public event EventHandler BtnCancelClick;
        public event EventHandler<TermEvent> OnTermClick;
        public static FragmentSelectTermForSurvey Instance(List<TermInstituteModel> terms)
        {
            Bundle b = new Bundle();
            string json = JsonConvert.SerializeObject(terms);
            b.PutString("LIST", json);
            var f = new FragmentSelectTermForSurvey();
            f.Arguments = b;
            return f;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var bundle = Arguments;
            string json = bundle.GetString("LIST");
            terms = JsonConvert.DeserializeObject<List<TermInstituteModel>>(json);
        }
        public override void OnResume()
        {
            base.OnResume();
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.Animation_Dialog;
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, -2);
        }
        public override void OnAttach(Context context)
        {
            this.context = context;
            base.OnAttach(context);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.cutom_dialog_select_term, container, false);
            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            recyclerView.SetLayoutManager(new LinearLayoutManager(context, LinearLayoutManager.Vertical, false));
            // Tells RecyclerView that adapter content changes do not change its own size.
            recyclerView.HasFixedSize = true;
            SelectTermAdapter adapter = new SelectTermAdapter(context, terms, Resource.Layout.item_disign_select_term);
            var slide_top = AnimationUtils.LoadAnimation(context, Resource.Animation.slide_in_top);
            // The slide_in_top animation plays on each row as the list is first laid out.
            recyclerView.LayoutAnimation = new LayoutAnimationController(slide_top);
            recyclerView.SetAdapter(adapter);

            var btnCancel = view.FindViewById<WelnenexTextView>(Resource.Id.btnCancel);

            btnCancel.Click += (s, e) =>
            {
                // Sends null for both the sender and the event arguments.
                BtnCancelClick(null, null);
            };

            adapter.OnTermClick += (s, e) =>
            {
                // Forwards the adapter's sender and TermEvent unchanged.
                OnTermClick(s, e);
            };

            return view;
        }    
    }
}
