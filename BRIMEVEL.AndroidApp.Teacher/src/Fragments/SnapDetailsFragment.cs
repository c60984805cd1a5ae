/*
 * Shows a LegalSnapModel in a dialog: Instance stores the model as JSON in the fragment arguments,
 * OnCreate reads it back into Model, and OnCreateView fills the summary texts and splits Details
 * into a deductions list and a benefits list, each in its own RecyclerView. OnResume sets the
 * window animation and size each time the dialog resumes. Every exception is logged and swallowed,
 * so a missing or unreadable argument leaves Model null and OnCreateView returns the inflated
 * layout without data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    public class SnapDetailsFragment : DialogFragment
    {
        private LegalSnapModel Model;

        /// <summary>
        /// Writing in Instance and reading in OnCreate both use this one key, built from
        /// NextSessionFragment's full name plus ".MODEL".
        /// </summary>
        private static string MODEL = typeof(NextSessionFragment).FullName + ".MODEL";

        public static SnapDetailsFragment Instance(LegalSnapModel model)
        {
            SnapDetailsFragment frag = new SnapDetailsFragment();

            try
            {

                Bundle args = new Bundle();
                // Arguments survive fragment re-creation, so the model is kept as a JSON string in
                // the bundle rather than held only in a field.
                string Json = JsonConvert.SerializeObject(model);
                args.PutString(MODEL, Json);
                frag.Arguments = args;
            }
            catch (Java.Lang.Exception e)
            {
                ErrorManager.AddLog(e);
            }
            catch (System.Exception e)
            {
                ErrorManager.AddLog(e);
            }

            return frag;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                var args = Arguments;

                // Throws, and is logged, when Arguments is null, for example when the fragment was
                // created without Instance.
                Model = JsonConvert.DeserializeObject<LegalSnapModel>(args.GetString(MODEL));
            }
            catch (Java.Lang.Exception e)
            {
                ErrorManager.AddLog(e);
            }
            catch (System.Exception e)
            {
                ErrorManager.AddLog(e);
            }

        }
        public override void OnResume()
        {
            base.OnResume();

            Dialog.Window.Attributes.WindowAnimations = Resource.Style.SlideDialogAnimation;
            // Width is 59 less than Utils.getScreenWidth, so a screen width of 1080 gives 1021; -2
            // is WRAP_CONTENT, letting the height follow the content.
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, -2);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.fragment_legal_snap_details, container, false);

            try
            {
                View btnClose = v.FindViewById(Resource.Id.btnClose);
                RecyclerView rvDeducts = v.FindViewById<RecyclerView>(Resource.Id.rvDeductsData);
                RecyclerView rvBenefits = v.FindViewById<RecyclerView>(Resource.Id.rvBenefits);
                WelnenexTextView tvFromDate = v.FindViewById<WelnenexTextView>(Resource.Id.tvFromDate);
                WelnenexTextView tvToDate = v.FindViewById<WelnenexTextView>(Resource.Id.tvToDate);
                WelnenexTextView tvDeducts = v.FindViewById<WelnenexTextView>(Resource.Id.tvDeducts);
                WelnenexTextView tvBenefits = v.FindViewById<WelnenexTextView>(Resource.Id.tvBenefits);
                WelnenexTextView tvPureSalary = v.FindViewById<WelnenexTextView>(Resource.Id.tvPureSalary);
                WelnenexTextView tvCount = v.FindViewById<WelnenexTextView>(Resource.Id.tvCount);
                WelnenexTextView tvDescription = v.FindViewById<WelnenexTextView>(Resource.Id.tvDescription);
                WelnenexTextView tvSum = v.FindViewById<WelnenexTextView>(Resource.Id.tvSum);


                // The summary values are shown as the model's strings, with no formatting here.
                tvFromDate.Text = Model.FromDateDesc;
                tvToDate.Text = Model.ToDateDesc;
                tvDeducts.Text = Model.Deduction;
                tvBenefits.Text = Model.Benefit;
                tvPureSalary.Text = Model.TeachPrice;
                tvCount.Text = Model.SessionCount;
                tvDescription.Text = Model.Desc;
                tvSum.Text = Model.SumDaryafti;

                List<DotTitleModel> deductsList = new List<DotTitleModel>();

                // Items with Deduction true go to the deductions list with basic_color2; a null
                // Details throws here, after the texts are set, and leaves both lists without
                // adapters.
                foreach (LegalSnapDetailsModel item in Model.Details.Where(x => x.Deduction == true))
                {
                    deductsList.Add(new DotTitleModel()
                    {
                        Title = item.Title,
                        Desc = item.Price,
                        ColorResourceId = Resource.Color.basic_color2
                    });
                }

                DotTitleAdapter deductsAdapter = new DotTitleAdapter(this.Context, deductsList);

                // Vertical and not reversed, so items appear in Details order.
                rvDeducts.SetLayoutManager(new LinearLayoutManager(this.Context, (int)Orientation.Vertical, false));
                // Tells RecyclerView that item changes do not resize the list view itself.
                rvDeducts.HasFixedSize = true;
                rvDeducts.SetAdapter(deductsAdapter);

                List<DotTitleModel> benefitsList = new List<DotTitleModel>();

                // Items with Deduction false become benefits, drawn with basic_color instead.
                foreach (LegalSnapDetailsModel item in Model.Details.Where(x => x.Deduction == false))
                {
                    benefitsList.Add(new DotTitleModel()
                    {
                        Title = item.Title,
                        Desc = item.Price,
                        ColorResourceId = Resource.Color.basic_color
                    });
                }

                DotTitleAdapter benefitsAdapter = new DotTitleAdapter(this.Context, benefitsList);

                rvBenefits.SetLayoutManager(new LinearLayoutManager(this.Context, (int)Orientation.Vertical, false));
                rvBenefits.HasFixedSize = true;
                rvBenefits.SetAdapter(benefitsAdapter);

                // Registered only when all binding above succeeded, so an earlier exception leaves
                // the close button without a handler.
                btnClose.Click += (object s, EventArgs e) =>
                {
                    Dismiss();
                };

            }
            catch (Java.Lang.Exception e)
            {
                ErrorManager.AddLog(e);
            }
            catch (System.Exception e)
            {
                ErrorManager.AddLog(e);
            }

            // Returned even after a caught exception, so the dialog still appears with whatever
            // was bound before the failure.
            return v;
        }
    }
}
