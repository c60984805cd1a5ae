/*
 * Within online registration, fetches the newly registered student's account from the server,
 * using RegisterOnlineActivity.RegisterId, and shows its user name and password. One button saves
 * a picture of the form. The other returns the credentials to the calling activity as an Ok result
 * and closes that activity. The fetch starts when the view is created, so StudentInfo stays null
 * until the fetch succeeds, and both buttons read it.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Screens;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Student.Fragments.RegisterOnline
{
    public class Frag_User_Info : BRIMEVELFragment
    {
        public delegate void OnLogin();
        /// <summary>
        /// These are the intent extra keys under which Btn_Login_Click returns the credentials.
        /// </summary>
        public const string USERNAME = "USERNAME", PASSWORD = "PASSWORD";

        TextView Username;
        TextView Password;
        StudentModel StudentInfo ;

        /// <summary>
        /// Because this field is static, the type given to Instance is shared by every
        /// Frag_User_Info and stays set after a fragment is gone. It stays -1 until Instance is
        /// called.
        /// </summary>
        public static int RegisterType = -1;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            InitWidgetAsync();
        }

        /// <summary>
        /// A factory that records the type in the static RegisterType rather than in the fragment's
        /// arguments, and then creates the fragment.
        /// </summary>
        public static Frag_User_Info Instance(int type)
        {
            RegisterType = type;
            var fragment = new Frag_User_Info();
            return fragment;

        }

        /// <summary>
        /// Sets the fixed toolbar and hint texts and finds the two credential views that the fetch
        /// fills. It then wires both buttons and awaits the fetch.
        /// </summary>
        private async void InitWidgetAsync() {

            var back = View.FindViewById<ImageView>(Resource.Id.iv_back);
            var title = View.FindViewById<TextView>(Resource.Id.tv_toolbar_title);

            var settingContent = View.FindViewById<TextView>(Resource.Id.tv_content_setting);
            settingContent.Text= "اطلاعات ورود را یادداشت نمائید";
            title.Text = "گام نهایی";
            
            Username = View.FindViewById<TextView>(Resource.Id.tv_username);
            Password = View.FindViewById<TextView>(Resource.Id.tv_password);

            var submitButton = View.FindViewById<Button>(Resource.Id.btn_login);
            submitButton.Click += Btn_Login_Click;

            var screenShotButton = View.FindViewById<Button>(Resource.Id.btn_screenShot);
            screenShotButton.Click += Btn_ScreenShot_Click;

            await GetUserInfoFromServerAsync();
        }

        /// <summary>
        /// Hands the new account back to the sign-in screen that opened the wizard, which signs in
        /// with it as with stored credentials.
        /// </summary>
        private void Btn_Login_Click(object sender, EventArgs e)
        {
            var data = new Android.Content.Intent();
            data.PutExtra(USERNAME, StudentInfo.UserName);
            data.PutExtra(PASSWORD, StudentInfo.Password);
            // The caller receives Result.Ok with USERNAME and PASSWORD extras. Finish closes the
            // whole hosting activity, not only this fragment.
            Activity.SetResult(Android.App.Result.Ok, data);
            Activity.Finish();
        }

        private async Task GetUserInfoFromServerAsync()
        {
            try
            {
                // ایجاد آدرس وب سرویس _ فراخوینی وب سرویس
                var apiUrl = string.Format(AppConstant.GetUserInfo,RegisterOnlineActivity.RegisterId);
                // Hides the form behind the progress bar during the request. The form is shown
                // again only on success, so a failed fetch leaves the progress view up and shows a
                // toast.
                Utils.ShowHideViewWithAnimation(View.FindViewById(Resource.Id.main_form), View.FindViewById(Resource.Id.progressBar), false);

                var result = await HttpClientHelper.RequestWebApiAsync(Activity, apiUrl, RequestTypes.GetData, null, null, false);

                if (result.Success)
                {
                    Utils.ShowHideViewWithAnimation(View.FindViewById(Resource.Id.main_form), View.FindViewById(Resource.Id.progressBar), true);

                    // The response body is deserialized directly as a StudentModel, whose UserName
                    // and Password fill the two text views.
                    StudentInfo = JsonConvert.DeserializeObject<StudentModel>(result.Content);
                    Username.Text = StudentInfo.UserName;
                    Password.Text = StudentInfo.Password;
                }
                else
                {
                    Utils.ToastShow(Activity, result.Message, true);
                }

            }
            catch (Exception ex)
            {
                // Any exception, including a failed parse, is logged and swallowed, and the form
                // stays hidden.
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// Saves a picture of the form, with the user name and password, to the gallery.
        /// </summary>
        private void Btn_ScreenShot_Click(object sender, EventArgs e)
        {
            try
            {
                var form = View.FindViewById(Resource.Id.main_form);
                // Draws the form's current pixels into an ARGB bitmap of its laid-out size. A form
                // with zero width or height makes CreateBitmap throw, and the catch below logs it.
                var bitmap = Android.Graphics.Bitmap.CreateBitmap(form.Width, form.Height, Android.Graphics.Bitmap.Config.Argb8888);
                form.Draw(new Android.Graphics.Canvas(bitmap));
                // The JPEG is written at quality 100 to the app's private files folder, named
                // after the user name, replacing any file of that name. That path is then handed
                // to GallerySaver.
                var file = System.IO.Path.Combine(Activity.FilesDir.AbsolutePath, StudentInfo.UserName + ".jpg");
                using (var stream = System.IO.File.Create(file))
                    bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, stream);
                var gallerySaver = new GallerySaver(Activity);
                gallerySaver.SetFilePath(file);
                gallerySaver.SaveToGallery(FileManager.FileTypes.Image, SaveTypes.Gallery);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// This only inflates the layout. All wiring happens in OnViewCreated, once View is
        /// available.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.frag_user_info, container, false);

            return view;
        }

    }

}
