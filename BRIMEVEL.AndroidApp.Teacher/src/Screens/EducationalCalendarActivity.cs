/*
 * Shows the educational calendar for one class and hands picked images back to the image picker.
 * OnCreate builds a SharedEducationalCalendar, gives it the class id from the intent and loads it
 * into the root view. OnActivityResult reads camera or gallery results and passes a path or a
 * bitmap to FragmentSelectImage.CurrentInstance. Reload, TestIsOnline and GotToOffLineMode all
 * forward to the calendar.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using BRIMEVEL.AndroidApp.Teacher.Fragments;

using BRIMEVEL.AndroidApp.Teacher.Helpers;
using Android.Database;
using Android.Graphics;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class EducationalCalendarActivity : BaseActivity
    {
        public static string CLASS_ID = "BRIMEVEL.AndroidApp.Teacher.Screens.EducationalCalendarActivity.CLASS_ID";

        SharedEducationalCalendar calendar;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                // Created before the layout is set, but it is only given a view by the Load call
                // below.
                calendar = new SharedEducationalCalendar(this, false);

                SetContentView(Resource.Layout.ac_educational_calendar);

                Bundle bundle = new Bundle();
                bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.general_text_educationalCalndar));
                base.OnCreate(bundle);

                // Falls back to 0 when the intent carries no class id.
                calendar.ClassId = Intent.GetLongExtra(CLASS_ID, 0);
                calendar.Load(FindViewById(Android.Resource.Id.Content).RootView);
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// Asks the content resolver for the Data column of the URI and returns its value from the
        /// first row. GetColumnIndexOrThrow throws if the column is not in the result.
        /// </summary>
        public string GetRealPathFromURI(Android.Net.Uri contentUri)
        {

            string[] proj = { MediaStore.Images.Media.InterfaceConsts.Data };

            ICursor cursor = ManagedQuery(contentUri, proj, null, null, null);

            var column_index = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Data);
            cursor.MoveToFirst();

            return cursor.GetString(column_index);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                try
                {
                    // The camera result is read from the URI that FragmentSelectImage stored in
                    // tmpCameraImageUri, not from data.
                    if (requestCode == FragmentSelectImage.PICK_IMAGE_FROM_CAMERA)
                    {
                        Android.Net.Uri selectedImage = FragmentSelectImage.tmpCameraImageUri;
                        string path = GetRealPathFromURI(selectedImage);
                        FragmentSelectImage.CurrentInstance.SetImage(path);
                    }
                    else if (requestCode == FragmentSelectImage.PICK_IMAGE_FROM_GALLERY)
                    {
                        // This return also skips the base.OnActivityResult call below.
                        if (data == null)
                            return;
                        var stream = ContentResolver.OpenInputStream(data.Data);
                        // Gallery picks are decoded into a bitmap from the content stream, not
                        // turned into a file path like camera results.
                        FragmentSelectImage.CurrentInstance.SetImage(BitmapFactory.DecodeStream(stream));
                    }
                }
                catch (Java.Lang.Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
                catch (Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
            }

            // Runs for results that were not Ok and for request codes that neither branch handles.
            base.OnActivityResult(requestCode, resultCode, data);
        }
                
        public void Reload()
        {
            calendar.Reload();
        }
        public override void GotToOffLineMode()
        {
            calendar.GotToOffLineMode();
        }
        public override void TestIsOnline()
        {
            // Going back online reloads the calendar, the same as Reload.
            calendar.Reload();
        }
    }
}
