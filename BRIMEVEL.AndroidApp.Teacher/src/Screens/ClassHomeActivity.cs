/*
 * Loads and shows one class's home data. OnCreate reads the class id and title from the intent,
 * sets up the student list, and starts the request. When the reply arrives, InitRequestsAsync
 * fills the header fields and picture, gives the list a new adapter, and swaps the progress bar
 * for the main form. Tapping a student opens a popup, and ShowStudentDetails opens the student's
 * details screen. Reload and TestIsOnline both rerun the same request, while GotToOffLineMode
 * cancels pending requests.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    /// <summary>
    /// The class's dashboard, tab 0 of ClassHomeTabActivity: the course, book, level, end date
    /// and picture of the class, and its students; a student opens their popup
    /// (FragmentClassHomeStudent), whose picture opens their details.
    /// </summary>
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ClassHomeActivity : BaseActivity
    {
        public static string CLASS_ID = "BRIMEVEL.AndroidApp.Teacher.Screens.ClassHomeActivity.CLASS_ID";
        public static string CLASS_TITLE = "BRIMEVEL.AndroidApp.Teacher.Screens.ClassHomeActivity.CLASS_TITLE";

        long classId;
        string classTitle;
        ClassHomeModel model;
        View mainForm;
        ProgressBar progressBar;
        RecyclerView recycler;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_class_home);
            base.OnCreate(savedInstanceState);

            // A missing extra gives 0, and that 0 is still appended to the request path.
            classId = Intent.GetLongExtra(CLASS_ID, 0);
            classTitle = Intent.GetStringExtra(CLASS_TITLE);

            mainForm = FindViewById(Resource.Id.mainForm);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            recycler = FindViewById<RecyclerView>(Resource.Id.recycler);
            recycler.SetLayoutManager(new LinearLayoutManager(this));

            InitRequestsAsync();
        }

        async void InitRequestsAsync()
        {
            // The id is appended as text, so class 42 requests GetClassHome followed by "42".
            var result = await HttpClientHelper.RequestWebApiAsync(this, AppConstant.GetClassHome + classId, RequestTypes.GetData);
            // On failure the views keep their current state and model keeps its previous value.
            if (!result.Success)
            {
                Utils.ToastShow(this, result.Message);
                return;
            }

            // Every successful load replaces model, including loads from Reload and TestIsOnline.
            model = JsonConvert.DeserializeObject<ClassHomeModel>(result.Content);
            FindViewById<WelnenexTextView>(Resource.Id.tvCourse).Text = model.Course;
            FindViewById<WelnenexTextView>(Resource.Id.tvBook).Text = model.Book;
            FindViewById<WelnenexTextView>(Resource.Id.tvLevel).Text = model.Level;
            FindViewById<WelnenexTextView>(Resource.Id.tvEndDate).Text = model.EndDate.ToPersianNumberIfNeed();
            // If the picture yields no bitmap, the ImageView keeps whatever image it already had.
            var picture = model.Picture.ToBitmap();
            if (picture != null)
                FindViewById<ImageView>(Resource.Id.ivPicture).SetImageBitmap(picture);

            // Each load creates a fresh adapter with its own handler, and setting it replaces the
            // previous one on the list.
            var adapter = new ClassHomeAdapter(this, model.Students);
            adapter.OnStudentClicked += Adapter_OnStudentClicked;
            recycler.SetAdapter(adapter);
            Utils.ShowHideViewWithAnimation(mainForm, progressBar);
        }

        void Adapter_OnStudentClicked(StudentModel student)
        {
            FragmentClassHomeStudent.Instance(student).Show(SupportFragmentManager.BeginTransaction(), nameof(FragmentClassHomeStudent));
        }

        /// <summary>
        /// The student is passed as a JSON string, so StudentDetailsActivity must deserialize it
        /// from SERIALIZED_STUDENT_MODEL. The class title goes along with it.
        /// </summary>
        public void ShowStudentDetails(StudentModel student)
        {
            var intent = new Intent(this, typeof(StudentDetailsActivity));
            intent.PutExtra(StudentDetailsActivity.SERIALIZED_STUDENT_MODEL, JsonConvert.SerializeObject(student));
            intent.PutExtra(StudentDetailsActivity.CLASS_TITLE, classTitle);
            StartActivity(intent);
        }

        public void Reload()
        {
            InitRequestsAsync();
        }

        /// <summary>
        /// Pending requests are cancelled first, so a reply already on its way does not fill the
        /// views after the screen has gone offline.
        /// </summary>
        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, true, false);
        }

        public override void TestIsOnline()
        {
            InitRequestsAsync();
        }
    }
}
