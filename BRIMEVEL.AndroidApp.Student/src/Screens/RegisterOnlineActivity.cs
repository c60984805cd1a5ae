/*
 * Runs a registration wizard that shows one fragment at a time in a single frame. Each Show method
 * builds a step, wires its events to the next Show method, and records it through ShowStep in the
 * Fragments history. OnBackPressed walks that history backwards. The techniques question replaces
 * the frame without adding a history entry, so Back simply restores the last recorded step.
 * PayType is set by the chosen path and read when the sign-in details step is built.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;
using BRIMEVEL.AndroidApp.Student.Fragments.RegisterOnline;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using Refractored.Controls;
using System.Collections.Generic;

using Welvozo.MatisseLib;
using Android.Graphics;
using Android.Net;
using AndroidX.RecyclerView.Widget;
using Android.Content.Res;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    class RegisterOnlineActivity : BaseActivity
    {
        /// <summary>
        /// Static state shared by every instance of this screen; PayType starts at -1 before any
        /// payment type is chosen.
        /// </summary>
        public static long RegisterId;
        public static int PayType = -1;
        public override void GotToOffLineMode()
        {
        }

        public override void OnInternetConnected()
        {
        }


        /// <summary>
        /// Step history in the order shown. Normally only its last entry is current; no entry is
        /// current while the techniques question covers the frame.
        /// </summary>
        List<MyFragment> Fragments = new List<MyFragment>();

        /// <summary>
        /// The registration wizard: rules, mobile number, then the chosen path (class
        /// registration, a level test in person or online, or the techniques form), its payment,
        /// and the new student's sign-in details. Back returns to the step before.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The layout is set before base.OnCreate. A fresh bundle carrying only the title goes
            // up, so saved instance state is not forwarded.
            SetContentView(Resource.Layout.activity_register_online);
            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.RegisterClass));
            base.OnCreate(bundle);

            // The statics outlive this activity, so each new wizard resets them rather than
            // inheriting a previous run's values.
            RegisterId = 0;
            PayType = -1;
            ShowProtocols();
        }

        void ShowStep(BRIMEVELFragment fragment, string tag)
        {
            // Clearing every flag first leaves exactly one current entry, which OnBackPressed
            // relies on.
            Fragments.ForEach(x => x.IsCurrent = false);
            Fragments.Add(new MyFragment { Fragment = fragment, Tag = tag, IsCurrent = true, BranchId = PreferencesManager.CurrentBranch });
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fl_register_online, fragment, tag).Commit();
        }

        void ShowProtocols()
        {
            var protocols = new Frag_Protocols();
            protocols.OnOkClick += ShowRegisterMobile;
            ShowStep(protocols, nameof(Frag_Protocols));
        }

        void ShowRegisterMobile()
        {
            var registerMobile = Frag_RegisterMobile.Instance();
            registerMobile.OnOkClick += ShowSelectPath;
            ShowStep(registerMobile, nameof(Frag_RegisterMobile));
        }

        void ShowSelectPath()
        {
            var selectPath = new Frag_SelectPath();
            selectPath.OnBaseRegister += ShowClassRegister;
            selectPath.OnPersonLeveltest += ShowLevelTestTimes;
            // No events are wired to the online level test step, so only Back leaves it.
            selectPath.OnOnlineLevelTest += () => ShowStep(new Frag_OnlineLevelTest(), nameof(Frag_OnlineLevelTest));
            // This path does not set PayType, so it keeps its current value, which is -1 right
            // after OnCreate.
            selectPath.OnOnlineLevelTestPay += ShowPayment;
            selectPath.OnPersonRef += ShowPlacmentTest;
            ShowStep(selectPath, nameof(Frag_SelectPath));
        }

        void ShowClassRegister()
        {
            // Class registration marks PayType 1, and ShowLevelTestTimes marks 2. The value later
            // reaches Frag_User_Info.
            PayType = 1;
            var classRegister = new Frag_ClassRegister();
            classRegister.OnPay += ShowPayment;
            classRegister.OnBackClick += OnBackPressed;
            ShowStep(classRegister, nameof(Frag_ClassRegister));
        }

        void ShowLevelTestTimes()
        {
            PayType = 2;
            var levelTestTimes = new Frag_LevelTestTimes();
            levelTestTimes.OnPay += ShowPayment;
            // A free time skips payment and goes straight to the sign-in details; the chosen item
            // is not used here.
            levelTestTimes.OnSelectFree += item => ShowUserInfo();
            ShowStep(levelTestTimes, nameof(Frag_LevelTestTimes));
        }

        /// <summary>
        /// The techniques question stands over the path step (no step of the list is current):
        /// No goes on to the level test's times, Yes and Back return to the path.
        /// </summary>
        void ShowPlacmentTest()
        {
            var placmentTest = new Frag_PlacmentTest();
            placmentTest.OnOkClick += ShowLevelTestTimes;
            placmentTest.OnCancelClick += ShowLastStep;
            Fragments.ForEach(x => x.IsCurrent = false);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fl_register_online, placmentTest, nameof(Frag_PlacmentTest)).Commit();
        }

        void ShowLastStep()
        {
            // Requires a non-empty history, which holds because OnCreate always records the rules
            // step first.
            var last = Fragments[Fragments.Count - 1];
            last.IsCurrent = true;
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fl_register_online, last.Fragment, last.Tag).Commit();
        }

        void ShowPayment(PaymentListModel payModel)
        {
            var payment = Frag_Payment.Instance(payModel);
            // A successful payment adds the invoice step on top of the payment step, and its
            // result event opens the sign-in details.
            payment.OnSuccsessPay += () =>
            {
                var facture = new Frag_payment_facture();
                facture.OnLevelTestResult += ShowUserInfo;
                ShowStep(facture, nameof(Frag_payment_facture));
            };
            ShowStep(payment, nameof(Frag_Payment));
        }

        void ShowUserInfo()
        {
            ShowStep(Frag_User_Info.Instance(PayType), nameof(Frag_User_Info));
        }

        public override void OnBackPressed()
        {
            // With history [rules, mobile, path] and the techniques question showing, no entry is
            // current, so the path step returns without removing anything. If the path step is
            // current, it is removed and mobile is shown. With one entry left, the activity closes
            // normally.
            if (Fragments.Count > 0 && !Fragments[Fragments.Count - 1].IsCurrent)
            {
                ShowLastStep();
                return;
            }
            if (Fragments.Count > 1)
            {
                Fragments.RemoveAt(Fragments.Count - 1);
                ShowLastStep();
                return;
            }
            base.OnBackPressed();
        }
    }
}
