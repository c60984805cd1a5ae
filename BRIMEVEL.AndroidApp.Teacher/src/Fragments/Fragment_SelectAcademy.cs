/*
 * Shows a dialog that lists the user's academies, each with a logo and a name. Instance puts the
 * list in a static field and also as JSON in the arguments, and OnCreate reloads it from the
 * arguments. OnCreateView turns each academy into an adapter item whose Id joins the academy id
 * and branch id. Tapping an item looks the academy up again by that joined key, calls
 * MultiBranchManage.ChangeAcademy with the host activity, and then closes the dialog.
 */
using Android.OS;
using Android.Views;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Models;
using AcademyModel = BRIMEVEL.AndroidApp.Teacher.Models.AcademyModel;
using Extentions = BRIMEVEL.AndroidApp.Teacher.Extentions;
using MultiBranchManage = BRIMEVEL.AndroidApp.Teacher.Helpers.MultiBranchManage;
using Utils = BRIMEVEL.AndroidApp.Teacher.Helpers.Utils;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    /// <summary>
    /// Picker for switching academy or branch; items are keyed by academy id and branch id joined
    /// with an underscore.
    /// </summary>
    class Fragment_SelectAcademy : DialogFragment
    {
        static string ACADEMY = "BRIMEVEL.AndroidApp.Teacher.Fragments.Fragment_SelectAcademy.ACADEMY";
        /// <summary>
        /// Static, so it is shared by every instance. Each Instance call and each OnCreate
        /// overwrites it.
        /// </summary>
        static List<AcademyModel> Academies;
        public static Fragment_SelectAcademy Instance(List<AcademyModel> academies)
        {
            Bundle bundle = new Bundle();
            // The list is kept both in a static field and as JSON in the arguments; OnCreate
            // reloads it from the arguments so it is restored after recreation.
            Academies = academies;
            string json = JsonConvert.SerializeObject(academies);
            bundle.PutString(ACADEMY, json);
            Fragment_SelectAcademy frag = new Fragment_SelectAcademy();
            frag.Arguments = bundle;
            return frag;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Bundle bundle = this.Arguments;
            string json = bundle.GetString(ACADEMY);
            // Replaces the static list with a new one deserialized from the arguments.
            Academies = JsonConvert.DeserializeObject<List<AcademyModel>>(json);
        }


        #region اندازه دادن به دیالوگ به نسبت صفحه گوشی همچنین یک آنیمیشن برای دیالوگ قرار می دهیم

        public override void OnResume()
        {
            base.OnResume();
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.pop_up_animation;
            // Applies the same pop-up animation and the same sizing as the tuition detail dialog:
            // screen width minus 59, with a height that wraps its content.
            Dialog.Window.SetLayout(Utils.getScreenWidth(base.Activity) - 59, WindowManagerLayoutParams.WrapContent);
        }
        #endregion

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            View view = inflater.Inflate(Resource.Layout.fragment_select_academy, container, false);
            RecyclerView rv = view.FindViewById<RecyclerView>(Resource.Id.rv);

            // The underscore keeps keys apart: academy 1 with branch 23 gives "1_23", while
            // academy 12 with branch 3 gives "12_3".
            var list = Academies.Select(x => new Models.LogoTitleModel
            {
                Id=x.AcademyId+"_"+x.BranchId,
                Logo = Extentions.ToBitmap(x.AcademyLogo),
                LogoResource = Resource.Drawable.NoImage,
                Title = x.AcademyName  
            }).ToList();
            LogoTitleAdapter adapter = new LogoTitleAdapter(
                  this.Context,
                  list);



            // A vertical list that is not reversed, so items appear in the order of Academies.
            RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(this.Context, LinearLayoutManager.Vertical, false);
            rv.SetLayoutManager(layoutManager);
            rv.SetAdapter(adapter);

            adapter.OnClick += (item) =>
            {
                // When no entry matches, nothing is changed, but the dialog still closes.
                var academy = Academies.FirstOrDefault(x => x.AcademyId + "_"+ x.BranchId == item.Id);
                if (academy != null)
                MultiBranchManage.ChangeAcademy(academy.AcademyId, academy.BranchId, Activity);

                Dismiss();
            };
            return view;
        }
    }
}
