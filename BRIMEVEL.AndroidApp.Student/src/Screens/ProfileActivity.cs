/*
 * Shows the logged-in user's profile screen, where the user can pick a new picture from the
 * gallery or camera, change their password, or both, and send the changes to the web API. OnCreate
 * reads an intent flag that can block editing, then InitViews fills in the name from preferences
 * and the picture from the local DB row marked IsLogin. Picking or capturing an image sets
 * picChanged, and the submit handler reads it to decide whether to send picture bytes. The submit
 * handler checks the fields locally, posts the request, applies each returned result to the local
 * row and shows one combined message. The camera path first gets permissions one at a time through
 * CheckPermissions, which OnRequestPermissionsResult runs again after each grant.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.SweetAlerts;
using Android.Widget;
using AndroidX.Fragment.App;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using Refractored.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZXing.Net.Mobile.Android;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    public class ProfileActivity : BaseActivity
    {
        public static int RequestCode = 1230;
        /// <summary>
        /// Intent extra key read in OnCreate, defaulting to true when absent; when false, tapping
        /// the picture shows a warning instead of the image-source chooser.
        /// </summary>
        public static string ALLOW_EDIT_PROFILE = "BRIMEVEL.AndroidApp.Student.Screens.ALLOW_EDIT_PROFILE";
        private bool allowEditProfile = true;

        private _BaseCircleImageView userImageView;
        /// <summary>
        /// Set once a gallery or camera image is shown, and cleared only when the server confirms
        /// the picture; while true, submit sends the bitmap currently in userImageView.
        /// </summary>
        private bool picChanged = false;
        /// <summary>
        /// Request codes that let OnActivityResult tell a gallery pick apart from a camera capture.
        /// </summary>
        int PICK_IMAGE = 1368;
        public static int PICK_IMAGE_FROM_CAMERA = 1369;
        /// <summary>
        /// MediaStore entry that ShowCamera creates before starting the camera; the camera writes
        /// the photo there, and the camera branch of OnActivityResult reads it back from this
        /// field.
        /// </summary>
        Android.Net.Uri cameraUri;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The layout is set before base.OnCreate, and the base gets a new bundle holding only
            // ACTIVITY_TITLE rather than savedInstanceState.
            SetContentView(Resource.Layout.RendaLioProfileActivity);
            Bundle bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.profile));
            base.OnCreate(bundle);
            allowEditProfile = Intent.GetBooleanExtra(ALLOW_EDIT_PROFILE, true);
            InitViews();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            // Any exception in either branch is swallowed, and picChanged is set only after the
            // bitmap is shown, so a failed pick leaves the old picture and the flag as they were.
            try
            {
                // Only RESULT_OK (value -1) is handled, so a cancelled pick or capture changes
                // nothing.
                if ((int)resultCode == -1)
                {
                    if (requestCode == PICK_IMAGE)
                    {
                        if (data == null) return;
                        // The gallery image is decoded at full size into the view; that bitmap is
                        // what submit later turns into bytes.
                        var inputStream = ContentResolver.OpenInputStream(data.Data);
                        userImageView.SetImageBitmap(Android.Graphics.BitmapFactory.DecodeStream(inputStream));
                        picChanged = true;
                    }
                    else if (requestCode == PICK_IMAGE_FROM_CAMERA)
                    {
                        base.OnActivityResult(requestCode, resultCode, data);
                        // The MediaStore URI is turned into a file path and compressed by
                        // ReduceImage, which also deletes the captured file and its temp copy,
                        // before the result is shown.
                        var imageURI = Utils.GetRealPathFromURI(this, this.cameraUri);
                        using (var b = ReduceImage(imageURI).ToBitmap())
                        {
                            userImageView.SetImageBitmap(b);
                            picChanged = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        void InitViews()
        {
            EditText txtCurrentPassword = FindViewById<EditText>(Resource.Id.txtCurrentPassword);
            EditText txtNewPassword = FindViewById<EditText>(Resource.Id.txtNewPassword);
            EditText txtRepeatPassword = FindViewById<EditText>(Resource.Id.txtRepeatPassword);
            WelnenexTextView txtFullname = FindViewById<WelnenexTextView>(Resource.Id.txtFullname);


            txtFullname.Text = PreferencesManager.FullName;

            userImageView = FindViewById<_BaseCircleImageView>(Resource.Id.userImageView);
            using (var db = new DB())
            {
                // Only the first row with IsLogin set is used; when there is no such row, or its
                // UserImageView is empty, the default user drawable is shown.
                var academy = db.Table<Tbl_Academy>().FirstOrDefault(x => x.IsLogin);
                if (academy == null)
                {
                    userImageView.SetImageResource(Resource.Drawable.user);
                }
                else
                {
                    if (string.IsNullOrEmpty(academy.UserImageView))
                    {
                        userImageView.SetImageResource(Resource.Drawable.user);
                    }
                    else
                    {
                        // Glide's memory and disk caches are both skipped, so the stored image
                        // address is loaded again each time instead of coming from an earlier
                        // cached copy.
                        RequestOptions requestOptions = new RequestOptions();
                        requestOptions.SkipMemoryCache(true);
                        requestOptions.DiskCacheStrategy_T(DiskCacheStrategy.None);
                        requestOptions.DontAnimate_T();
                        requestOptions.DontTransform_T();
                        Glide.With(this).Load(academy.UserImageView).Apply(requestOptions).Placeholder(GetDrawable(Resource.Drawable.user)).Into(userImageView);
                    }
                }
            }


            userImageView.Click += (a, v) =>
            {

                // When editing is allowed, a dialog offers camera and gallery buttons whose
                // actions start the matching flow.
                if (allowEditProfile)
                {
                    var cameraButton = GetCameraButton();
                    var galleryButton = GetGalleryButton();
                    Utils.Alert.ShowAlert(this, GetString(Resource.String.chooseImage), GetString(Resource.String.selectTheImageSource), InteractiveAlertStyle.Constant, cameraButton, galleryButton, null, false, false, false);

                }
                else Utils.Alert.ShowAlert(this, GetString(Resource.String.warning), GetString(Resource.String.youCantEditProfileBecauseFirstActiveAccountByPrincipal), InteractiveAlertStyle.Error, null, null, null);
            };

            BtnSubmit.Click += (a, c) =>
            {
                // Errors from the last attempt are cleared so that only this attempt's first
                // failure is marked.
                txtCurrentPassword.Error = null;
                txtNewPassword.Error = null;
                txtRepeatPassword.Error = null;

                // Password rules apply only when a new password is typed, checked in this order:
                // new must equal repeat, then new must differ from current. For example, new "abc"
                // with repeat "abd" marks the repeat field; new "abc", repeat "abc" and current
                // "abc" marks the new field.
                if (!string.IsNullOrEmpty(txtNewPassword.Text.Trim()))
                {
                    if (txtNewPassword.Text != txtRepeatPassword.Text)
                    {
                        txtRepeatPassword.Error = GetString(Resource.String.newAndRepeatPasswordAreNotMatch);
                        txtRepeatPassword.RequestFocus();
                        return;
                    }
                    if (txtCurrentPassword.Text == txtNewPassword.Text)
                    {
                        txtNewPassword.Error = GetString(Resource.String.newPasswordMustBeDifferentWithCurrentPassword);
                        txtNewPassword.RequestFocus();
                        return;
                    }
                    if (txtNewPassword.Text.Trim().Length == 0)
                    { 
                        txtNewPassword.Error = GetString(Resource.String.youMustEnterNewPassword);
                        txtNewPassword.RequestFocus();
                        return;
                    }
                }

                // This connection and the row read from it are captured by the delayed callback
                // below, which updates the row after the server answers.
                var db = new DB();
                var table = db.Table<Tbl_Academy>();
                var current = table.FirstOrDefault(x => x.IsLogin);
                if (current != null)
                {
                    bool passwordChangeRequested = !string.IsNullOrEmpty(txtNewPassword.Text.Trim());
                    // The current password is compared with the locally stored one whenever a new
                    // password is entered or the current field is filled in. So typing a wrong
                    // current password blocks even a picture-only change. With no logged-in row,
                    // this check is skipped.
                    if ((passwordChangeRequested || !string.IsNullOrEmpty(txtCurrentPassword.Text.Trim())) && txtCurrentPassword.Text != current.Password)
                    {
                        txtCurrentPassword.Error = GetString(Resource.String.currentPasswordNotMatch);
                        txtCurrentPassword.RequestFocus();
                        return;
                    }
                }

                // A blank new password stays null, so the request carries a null Password; the
                // value sent is trimmed, though the match checks above compare the untrimmed text.
                string newPassword = null;
                if (!string.IsNullOrEmpty(txtNewPassword.Text.Trim()))
                {
                    newPassword = txtNewPassword.Text.Trim();
                }

                byte[] pic = null;

                if (picChanged)
                {
                    // The cast relies on the view holding a BitmapDrawable, which SetImageBitmap
                    // provides for both pick paths.
                    Bitmap bmp = ((BitmapDrawable)userImageView.Drawable).Bitmap;
                    pic = bmp.ToByteArray();
                }

                // Runs on the main looper after 200 ms. BtnSubmit is hidden and progressActionBar
                // shown while the request is in flight, and both are switched back at the end
                // whether the device was offline, the call failed or it succeeded.
                new Handler(Looper.MainLooper).PostDelayed(async () =>
                {
                    BtnSubmit.Visibility = Android.Views.ViewStates.Gone;
                    progressActionBar.Visibility = Android.Views.ViewStates.Visible;
                    if (!Utils.IsOnline(this))
                    {
                        Utils.ToastShow(this, Resource.String.check_network, true);
                    }
                    else
                    {
                       // Either field may be null: Password when no new password was typed,
                       // Picture when picChanged was false.
                       var response = await HttpClientHelper.RequestWebApiAsync(this, AppConstant.CHANGE_PROFILE_INFO, RequestTypes.SendDataByDynamic, 
                            new
                        {
                            Password = newPassword,
                            Picture = pic
                        });

                       if(response.Success)
                       {
                            string content = response.Content;
                            // The response is a list of results, each tagged by Type; only
                            // "password" and "picture" entries are acted on, and one line is added
                            // to the message per entry handled.
                            var changeResult = JsonConvert.DeserializeObject<List<ProfileResultModel>>(content);
                            string message = "";
                            bool anyError = false;

                            if (changeResult != null)
                            {
                                foreach (var item in changeResult)
                                {
                                    if (item.Type == "password")
                                    {
                                        if (item.Result)
                                        {
                                            // The local password is replaced only after the server
                                            // confirms it, so later current-password checks
                                            // compare against the new value.
                                            current.Password = newPassword;
                                            db.Update(current);
                                            message += GetString(Resource.String.passwordSuccessfullyChanged);

                                            message += "\r\n";
                                        }
                                        else
                                        {
                                            anyError = true;
                                            message += GetString(Resource.String.passwordNotChange);
                                            message += "\r\n";
                                        }
                                    }
                                    else if (item.Type == "picture")
                                    {
                                        if (item.Result)
                                        {
                                            // picChanged is cleared on any successful picture
                                            // result, so submitting again will not resend the same
                                            // image.
                                            picChanged = false;
                                            // With AutoSetProfile, the server's ReducedImage
                                            // becomes the stored UserImageView and Result.Ok is
                                            // set for the calling screen; without it, the server's
                                            // own Message is shown instead of the success text.
                                            if (item.AutoSetProfile)
                                            {
                                                if (current != null)
                                                {
                                                    current.UserImageView = item.ReducedImage;
                                                    db.Update(current);
                                                }
                                                SetResult(Android.App.Result.Ok);
                                                message += GetString(Resource.String.pictureSuccessfullyChanged);
                                            }
                                            else message += item.Message;
               
                                            message += "\r\n";
                                        }
                                        else
                                        {
                                            anyError = true;
                                            message += GetString(Resource.String.pictureNotChange);
                                            message += "\r\n";
                                        }
                                    }
                                }
                            }
                            // The error style is used if any entry failed or nothing was reported;
                            // for example, an empty or null list gives the error style with the
                            // profileMayBeNotChanged text.
                            var style = InteractiveAlertStyle.None;
                            if (anyError || string.IsNullOrEmpty(message))
                                style = InteractiveAlertStyle.Error;
                            if (string.IsNullOrEmpty(message))
                                message = GetString(Resource.String.profileMayBeNotChanged);

                            Utils.Alert.ShowAlert(this, "", message, style); 
                        
                       }
                       else Utils.ToastShow(this, response.Message);
                        
                       
                    }

                    BtnSubmit.Visibility = Android.Views.ViewStates.Visible;
                    progressActionBar.Visibility = Android.Views.ViewStates.Gone;
                }, 200);
            };
            txtCurrentPassword.ClearFocus();
        }

        private InteractiveActionButton GetGalleryButton()
        {
            // Opens a system chooser for any image type through ACTION_GET_CONTENT; the result
            // comes back to OnActivityResult under PICK_IMAGE.
            return new InteractiveActionButton { Title = GetString(Resource.String.gallery), Action = () =>
            {
                Intent intent = new Intent();
                intent.SetType("image/*");
                intent.SetAction(Intent.ActionGetContent);
                 StartActivityForResult(Intent.CreateChooser(intent, GetString(Resource.String.selectFile)), PICK_IMAGE);
                    return true;
            } };
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Each result goes to both permission helpers. When every permission in this request
            // was granted, CheckPermissions runs again: it either asks for the next missing
            // permission or, once none are missing, opens the camera.
            PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            ReadExternalStoragePermission.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            if (grantResults.Length > 0 && grantResults.All(r => r == Permission.Granted))
                CheckPermissions();
        }

        private InteractiveActionButton GetCameraButton()
        {
            return new InteractiveActionButton { Title = GetString(Resource.String.camera), Action = () =>
            {
                // With all permissions the camera opens at once; otherwise the permission chain
                // starts and reaches ShowCamera only after the last grant.
                if (HasAllPermissions()) ShowCamera(); else CheckPermissions();
                    return true;
            } };
        }
        void ShowCamera()
        {
            // Checked again because CheckPermissions and the button can both get here.
            if (HasAllPermissions())
            {
                using (var intent = new Intent(Android.Provider.MediaStore.ActionImageCapture))
                {
                    using (var values = new ContentValues())
                    {
                        values.Put(Android.Provider.MediaStore.Images.Media.InterfaceConsts.Title, "student_profile");
                        values.Put(Android.Provider.MediaStore.Images.Media.InterfaceConsts.Description, "from_camera");
                        // Inserts an empty image entry into external MediaStore; passing its URI
                        // as ExtraOutput makes the camera save the full-size photo there rather
                        // than returning a thumbnail.
                        cameraUri = ContentResolver.Insert(Android.Provider.MediaStore.Images.Media.ExternalContentUri, values);
                        intent.PutExtra(Android.Provider.MediaStore.ExtraOutput, cameraUri);
                        StartActivityForResult(intent, PICK_IMAGE_FROM_CAMERA);
                    }
                }
            }
        }
        void CheckPermissions()
        {
            // Permissions are asked in a fixed order: the general set, then read storage, then
            // write storage. Each request returns at once, so only one prompt is open at a time
            // and the chain continues from OnRequestPermissionsResult.
            if (PermissionsHandler.NeedsPermissionRequest(this))
            {
                PermissionsHandler.RequestPermissionsAsync(this);
                return;
            }
            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE))
            {
                ReadExternalStoragePermission.RequestPermissionsAsync(this, ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE);
                return;
            }
            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE))
            {
                ReadExternalStoragePermission.RequestPermissionsAsync(this, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE);
                return;
            }
            ShowCamera();
        }
        /// <summary>
        /// Same order of checks as CheckPermissions, but it only reports and never asks.
        /// </summary>
        bool HasAllPermissions()
        {
            if (PermissionsHandler.NeedsPermissionRequest(this))
            {
                return false;
            }
            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE))
            {
                return false;
            }
            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE))
            {
                return false;
            }
            return true;
        }
        byte[] ReduceImage(string pic)
        {
            try
            {
                // The temp file sits beside the source with "tmp" added before the extension; for
                // example, /dir/IMG_1.jpg gives /dir/IMG_1tmp.jpg.
                var picTemp = $"{System.IO.Path.GetDirectoryName(pic)}/{System.IO.Path.GetFileNameWithoutExtension(pic)}tmp{System.IO.Path.GetExtension(pic)}";
                ImageTools imagetools = new ImageTools();
                imagetools.compressImage(pic, picTemp);
                byte[] bytes = System.IO.File.ReadAllBytes(picTemp);
                try
                {
                    // Both the original capture and the compressed copy are deleted once their
                    // bytes are in memory; a failed delete is ignored and the bytes are still
                    // returned.
                    System.IO.File.Delete(pic);
                    System.IO.File.Delete(picTemp);
                }
                catch { }
                return bytes;
            }
            catch (Exception ex)
            {
                // Any failure in path building, compression or reading is logged, and null is
                // returned.
                ErrorManager.AddLog(ex);
                return null;
            }
        }
        /// <summary>
        /// Left empty: this screen does nothing on going offline or reconnecting, and the submit
        /// handler checks connectivity itself before each request.
        /// </summary>
        public override void GotToOffLineMode()
        {
        }

        public override void OnInternetConnected()
        {
        }
    }
}
