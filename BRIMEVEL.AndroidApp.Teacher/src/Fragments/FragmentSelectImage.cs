/*
 * A dialog for building the list of pictures attached to an educational calendar model: it shows
 * pages for file ids the model already has, lets the user add pictures from the gallery or camera
 * or delete pages, and hands the list back through OnPictureSelected. The model travels as JSON in
 * the fragment arguments, and OnCreate turns its file ids into page entries plus one trailing
 * empty entry, which a ViewPager shows through EC_FilesPagerAdapter. Gallery and camera requests
 * are started on the host activity, and the public SetImage overloads store a picture into the
 * page currently shown. SetImage then appends a fresh empty page once the last page is filled.
 * Every picture is recompressed by ImageTools through temporary files before it is kept.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.ViewPager.Widget;
using BRIMEVEL.AndroidApp.Teacher;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Me.Relex.CircleIndicatorLib;
using Android.SweetAlerts;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    /// <summary>
    /// Dialog fragment whose page list (Images) is shared by the adapter, the delete button, both
    /// SetImage overloads and the Ok handler, so all of them change the same list objects.
    /// </summary>
    public class FragmentSelectImage : AndroidX.Fragment.App.DialogFragment
    {
        /// <summary>
        /// Raised by Ok with the full page list, trailing empty page included, and the model; a
        /// true result dismisses the dialog, while false keeps it open for another try.
        /// </summary>
        public event PictureSelectedHandler OnPictureSelected;
        public delegate Task<bool> PictureSelectedHandler(List<ImageGetAsyncBaseModel> images, EducationalCalendarModel model);
        CircleIndicator indicator;
        bool loaded;
        EducationalCalendarModel Model;
        /// <summary>
        /// Static reference set by each Instance call, so it always points at the most recently
        /// created dialog, not necessarily the one on screen.
        /// </summary>
        public static FragmentSelectImage CurrentInstance;

        /// <summary>
        /// Factory that serializes the model into the arguments under "MODEL", the key OnCreate
        /// reads back; if serializing fails the error is logged and the fragment is returned
        /// without arguments, so OnCreate's read throws and is logged in turn.
        /// </summary>
        public static FragmentSelectImage Instance(EducationalCalendarModel model)
        {
            FragmentSelectImage fragment = new FragmentSelectImage();
            try
            {
                Bundle args = new Bundle();
                var modelstr = JsonConvert.SerializeObject(model);
                args.PutString("MODEL", modelstr);
                fragment.Arguments = args;
            }
            catch (Java.Lang.Exception exc)
            {
                ErrorManager.AddLog(exc);
            }
            catch (Exception exc)
            {
                ErrorManager.AddLog(exc);
            }
            CurrentInstance = fragment;
            return fragment;
        }


        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                Bundle mNotiBundle = this.Arguments;
                var modelstr = mNotiBundle.GetString("MODEL");
                // The model is rebuilt from the JSON copy, so changes made here are not seen on
                // the object passed to Instance.
                Model = JsonConvert.DeserializeObject<EducationalCalendarModel>(modelstr);
                Images = new List<ImageGetAsyncBaseModel>();
                // A null file list becomes empty, so the loop below adds nothing and the dialog
                // opens with just the single empty page.
                Model.EC_Files = Model.EC_Files ?? new List<long>();
                Model.EC_Files.ForEach(x =>
                {
                    // Existing files become pages marked HasPic with only an ItemId and no bytes;
                    // for example EC_Files [5, 9] gives three pages: id 5, id 9 and the empty one
                    // added next.
                    Images.Add(new ImageGetAsyncBaseModel { HasPic = true, ItemId = x, PlaceHolderResourceId = placeHolder });
                });
                // The trailing empty page is the slot a new picture fills; SetImage adds another
                // one after it is used.
                Images.Add(new ImageGetAsyncBaseModel { HasPic = false, PlaceHolderResourceId = placeHolder });

                // Temporary folder under the app's personal folder, created if absent, for the
                // intermediate files that the byte-array ReduceImage writes.
                var root = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "tmp_teacher_ecf");

                if (!Directory.Exists(root))
                    Directory.CreateDirectory(root);

                // One fixed file name reused by every byte-array ReduceImage call, and stored in a
                // static field shared by all instances.
                tmpImageUri = Path.Combine(root, "0");
            }
            catch (Java.Lang.Exception exc)
            {
                ErrorManager.AddLog(exc);
            }
            catch (Exception exc)
            {
                ErrorManager.AddLog(exc);
            }
        }

        /// <summary>
        /// Field initializers run before OnCreate, so this drawable id is already set when OnCreate
        /// builds the pages.
        /// </summary>
        int placeHolder = Resource.Drawable.@default;
        /// <summary>
        /// Request codes passed to StartActivityForResult and RequestPermissions;
        /// OnRequestPermissionsResult tells the requests apart by them.
        /// </summary>
        public static int PICK_IMAGE_FROM_GALLERY = 1368;
        public static int PICK_IMAGE_FROM_CAMERA = 1369;
        public static int MY_PERMISSIONS_REQUEST_READ_EXTERNAL_STORAGE = 1321;
        public static int MY_PERMISSIONS_REQUEST_WRITE_EXTERNAL_STORAGE = 1322;

        private const int MY_CAMERA_PERMISSION_CODE = 1395;

        public static string tmpImageUri;
        /// <summary>
        /// MediaStore entry the camera is told to write into; it is static, so it can still be read
        /// after the capture activity returns.
        /// </summary>
        public static Android.Net.Uri tmpCameraImageUri;


        Button btnNew;
        ViewPager vpMain;
        EC_FilesPagerAdapter adapter;
        List<ImageGetAsyncBaseModel> Images;
        ProgressBar progressMain;
        ViewGroup viMain;
        /// <summary>
        /// Sets the window animation only on the first resume, but resets the size on every resume:
        /// width is screen width minus 59, height is screen width, so a 1080-wide screen gives 1021
        /// by 1080.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (!loaded)
            {
                Dialog.Window.Attributes.WindowAnimations = Resource.Style.MyAnimation;
            }
            var s = Utils.ScreenWidth(Activity);
            Dialog.Window.SetLayout(s - 59, s);
            loaded = true;
        }
        /// <summary>
        /// Depends on OnCreate having filled Images before the adapter is created here; outside
        /// taps do not close the dialog, so only Ok, Cancel or SetImage's error path close it.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.SetCanceledOnTouchOutside(false);

            var v = inflater.Inflate(Resource.Layout.fragment_select_image, container, false);

            progressMain = v.FindViewById<ProgressBar>(Resource.Id.progress);
            viMain = v.FindViewById<ViewGroup>(Resource.Id.viMain);
            var btnOk = v.FindViewById<Button>(Resource.Id.btnOk);
            var btnCancel = v.FindViewById<Button>(Resource.Id.btnCancel);
            var typefaceIranSans = FontSystem.Get_iran_sans(Context);
            btnOk.SetTypeface(typefaceIranSans, TypefaceStyle.Normal);
            btnCancel.SetTypeface(typefaceIranSans, TypefaceStyle.Normal);

            var llCamera = v.FindViewById<LinearLayout>(Resource.Id.btnCamera);
            var llGallery = v.FindViewById<LinearLayout>(Resource.Id.btnGallery);
            var llDelete = v.FindViewById<LinearLayout>(Resource.Id.llDelete);

            indicator = v.FindViewById<CircleIndicator>(Resource.Id.indicator);
            btnNew = v.FindViewById<Button>(Resource.Id.btnNew);
            vpMain = v.FindViewById<ViewPager>(Resource.Id.vpMain);

            llCamera.Click += BtnCamera_Click;
            llGallery.Click += BtnGallery_Click;
            llDelete.Click += BtnDelete_Click;
            btnOk.Click += BtnOk_Click;
            btnCancel.Click += BtnCancel_Click;


            adapter = new EC_FilesPagerAdapter(Context, Images);
            vpMain.Adapter = adapter;
            // The indicator is bound again whenever pages are added or removed, so its dot count
            // matches the list.
            indicator.SetViewPager(vpMain);

            // The same call is made with false while a picture is being processed and with true to
            // restore the view afterwards; this call restores it once the view is built.
            Utils.ShowHideViewWithAnimation(viMain, progressMain, true, false, 110);

            return v;
        }

        /// <summary>
        /// Opens a chooser for a single image; because it is started on the Activity, the result is
        /// delivered to the host activity, not to this fragment.
        /// </summary>
        private void BtnGallery_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Intent.ActionGetContent);
            intent.PutExtra(Intent.ExtraAllowMultiple, false);
            Activity.StartActivityForResult(Intent.CreateChooser(intent, GetString(Resource.String.select_pic)), PICK_IMAGE_FROM_GALLERY);
        }

        /// <summary>
        /// Camera permission is checked first; if it is missing a request is made and nothing else
        /// happens here, and a grant reruns this method. The two storage checks run only after
        /// that, and &amp;&amp; means the write check is skipped while read is missing.
        /// </summary>
        private void BtnCamera_Click(object sender, EventArgs e)
        {
            bool cond = false;
            try
            {
                if (ContextCompat.CheckSelfPermission(Activity, Manifest.Permission.Camera) != Permission.Granted)
                {
                    RequestPermissions(new String[] { Manifest.Permission.Camera }, MY_CAMERA_PERMISSION_CODE);
                }
                else
                {
                    // Either check may start its own permission request and return false, in which
                    // case no capture starts until the permission result arrives.
                    if (checkPermissionREAD_EXTERNAL_STORAGE(Context) && checkPermissionWRITE_EXTERNAL_STORAGE(Context))
                    {


                        Intent intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
                        Android.Content.ContentValues values = new Android.Content.ContentValues();
                        values.Put(Android.Provider.MediaStore.Images.Media.InterfaceConsts.Title, "teacher_ec_file");
                        values.Put(Android.Provider.MediaStore.Images.Media.InterfaceConsts.Description, "from_camera");
                        // Inserting an empty MediaStore image entry gives the camera a content Uri
                        // to write the full-size photo into, passed below as ExtraOutput.
                        tmpCameraImageUri = Activity.ContentResolver.Insert(Android.Provider.MediaStore.Images.Media.ExternalContentUri, values);

                        intent.PutExtra(Android.Provider.MediaStore.ExtraOutput, tmpCameraImageUri);
                        Activity.StartActivityForResult(intent, PICK_IMAGE_FROM_CAMERA);
                    }
                }
            }
            catch (Java.Lang.Exception exc)
            {
                cond = true;
                ErrorManager.AddLog(exc);
            }
            catch (Exception exc)
            {
                cond = true;
                ErrorManager.AddLog(exc);
            }

            // The error alert is shown only when an exception occurred on a device older than
            // Lollipop; on later versions the exception is only logged.
            if (cond && Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.Lollipop)
            {
                var msg = GetString(Resource.String.item_pkg_error1);
                Utils.ShowAlert(Context, "هشدار", msg, InteractiveAlertStyle.Error);
                return;
            }
        }

        /// <summary>
        /// With more than one page, the current page is removed only if it holds a picture, so the
        /// trailing empty page cannot be deleted; pages [id 5, empty] on page 0 become [empty].
        /// </summary>
        private void BtnDelete_Click(object sender, EventArgs e)
        {
            if (Images.Count > 1)
            {
                var item = Images[vpMain.CurrentItem];
                if (item.HasPic)
                {
                    Images.Remove(item);
                    adapter.NotifyDataSetChanged();
                    indicator.SetViewPager(vpMain);
                }
            }
            else
            {
                var item0 = Images[0];
                item0.Picture = null;
                item0.HasPic = false;
                adapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Stores a bitmap into the page currently shown, working off the UI thread and then
        /// refreshing the pager on it; the returned index, or -1 on failure, links the two stages.
        /// </summary>
        public void SetImage(Bitmap bmp)
        {
            Utils.ShowHideViewWithAnimation(viMain, progressMain, false, false, 133);
            Task.Run(() =>
            {
                try
                {
                    var index = vpMain.CurrentItem;
                    using (var stream = new MemoryStream())
                    {
                        // The bitmap goes to JPEG at quality 100, then ReduceImage writes those
                        // bytes to the temp file and recompresses them through ImageTools.
                        bmp.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                        // The bitmap is recycled here, so the caller must not use it after passing
                        // it in.
                        bmp.Recycle();
                        Images[index].Picture = ReduceImage(stream.ToArray());
                        // An ItemId of 0 shows that the page now holds new bytes instead of
                        // pointing at an existing file id.
                        Images[index].ItemId = 0;
                        // HasPic depends on getting non-empty bytes; the byte-array ReduceImage
                        // returns its input on failure, so any non-empty JPEG keeps HasPic true.
                        Images[index].HasPic = Images[index].Picture != null && Images[index].Picture.Length > 0;
                    }
                    return index;
                }
                catch (Java.Lang.Exception exc)
                {
                    ErrorManager.AddLog(exc);
                    return -1;
                }
                catch (Exception exc)
                {
                    ErrorManager.AddLog(exc);
                    return -1;
                }
            }).ContinueWith(async res =>
            {
                var index = await res;
                // Any failure in the background step closes the whole dialog.
                if (index == -1)
                {
                    Dismiss();
                    return;
                }
                var newItem = new ImageGetAsyncBaseModel { PlaceHolderResourceId = placeHolder };
                // The pager, adapter and progress views are touched only inside RunOnUiThread,
                // since the continuation does not run on the UI thread.
                Activity.RunOnUiThread(() =>
                {
                    try
                    {
                        Utils.ShowHideViewWithAnimation(viMain, progressMain, true, false, 133);
                        adapter.NotifyDataSetChanged();
                        // After 1001 ms, if the filled page was the last one, a fresh empty page
                        // is appended and shown: pages [id 5, empty] with page 1 filled become
                        // three pages and move to page 2, while replacing page 0 adds nothing.
                        vpMain.PostDelayed(() =>
                        {
                            if (index == Images.Count - 1 && Images[index].HasPic)
                            {
                                //add new
                                Images.Add(newItem);
                                adapter.NotifyDataSetChanged();
                                // Posting the move lets the pager apply the adapter change before
                                // it switches to the new last page.
                                vpMain.Post(() =>
                                {
                                    vpMain.SetCurrentItem(Images.Count - 1, true);
                                });

                                indicator.SetViewPager(vpMain);
                            }
                        }, 1001);
                    }
                    catch (Java.Lang.Exception exc)
                    {
                        ErrorManager.AddLog(exc);
                    }
                    catch (Exception exc)
                    {
                        ErrorManager.AddLog(exc);
                    }

                });
            });


        }

        /// <summary>
        /// Same flow as the bitmap overload, but the picture comes from a file path, and
        /// ReduceImage deletes that source file once it has read the compressed copy.
        /// </summary>
        public void SetImage(string url)
        {
            Utils.ShowHideViewWithAnimation(viMain, progressMain, false, false, 133);
            Task.Run(() =>
            {
                try
                {
                    var index = vpMain.CurrentItem;
                    // The path overload of ReduceImage returns null on failure, which leaves
                    // HasPic false, so no new page is appended after it.
                    Images[index].Picture = ReduceImage(url);
                    Images[index].ItemId = 0;
                    Images[index].HasPic = Images[index].Picture != null && Images[index].Picture.Length > 0;
                    return index;
                }
                catch (Java.Lang.Exception exc)
                {
                    ErrorManager.AddLog(exc);
                    return -1;
                }
                catch (Exception exc)
                {
                    ErrorManager.AddLog(exc);
                    return -1;
                }
            }).ContinueWith(async res =>
            {
                var index = await res;
                if (index == -1)
                {
                    Dismiss();
                    return;
                }
                var newItem = new ImageGetAsyncBaseModel { PlaceHolderResourceId = placeHolder };
                Activity.RunOnUiThread(() =>
                {
                    try
                    {
                        Utils.ShowHideViewWithAnimation(viMain, progressMain, true, false, 133);
                        adapter.NotifyDataSetChanged();
                        vpMain.PostDelayed(() =>
                        {
                            if (index == Images.Count - 1 && Images[index].HasPic)
                            {
                                //add new
                                Images.Add(newItem);
                                adapter.NotifyDataSetChanged();
                                vpMain.Post(() =>
                                {
                                    vpMain.SetCurrentItem(Images.Count - 1, true);
                                });

                                indicator.SetViewPager(vpMain);
                            }
                        }, 1001);
                    }
                    catch (Java.Lang.Exception exc)
                    {
                        ErrorManager.AddLog(exc);
                    }
                    catch (Exception exc)
                    {
                        ErrorManager.AddLog(exc);
                    }

                });
            });


        }

        /// <summary>
        /// Compresses the file at the path into path + "tmp", reads that result, then deletes both
        /// files; failures while deleting are ignored, while any other failure is logged and gives
        /// null.
        /// </summary>
        private byte[] ReduceImage(string pic)
        {
            try
            {
                var pic2 = pic + "tmp";
                ImageTools imageTools = new ImageTools();
                imageTools.compressImage(pic, pic2);
                byte[] bitmapData = File.ReadAllBytes(pic2);
                try
                {
                    File.Delete(pic);
                    File.Delete(pic2);
                }
                catch (Exception) { }


                return bitmapData;
            }
            catch (Exception exc)
            {
                ErrorManager.AddLog(exc);
                return null;
            }
        }

        /// <summary>
        /// Writes the bytes to the shared temp file, compresses it the same way as the path
        /// overload and deletes both files; on failure it logs and returns the input bytes
        /// unchanged instead of null.
        /// </summary>
        private byte[] ReduceImage(byte[] pic)
        {
            try
            {
                File.WriteAllBytes(tmpImageUri, pic);
                var pic2 = tmpImageUri + "tmp";
                ImageTools imageTools = new ImageTools();
                imageTools.compressImage(tmpImageUri, pic2);
                byte[] bitmapData = File.ReadAllBytes(pic2);
                try
                {
                    File.Delete(tmpImageUri);
                    File.Delete(pic2);
                }
                catch (Exception) { }

                return bitmapData;
            }
            catch (Exception exc)
            {
                ErrorManager.AddLog(exc);
                return pic;
            }
        }


        /// <summary>
        /// Guard flag for the Ok handler; it stays set after a successful submit, because the
        /// dialog is being dismissed.
        /// </summary>
        bool okclicked = false;
        private async void BtnOk_Click(object sender, EventArgs e)
        {
            // Blocks double submission. The flag is cleared again when the handler returns false,
            // so the user can tap Ok once more while the dialog stays open.
            if (okclicked)
                return;

            okclicked = true;
            Utils.ShowHideViewWithAnimation(viMain, progressMain, false, false, 110);
            // The progress view is shown while the subscribed handler runs, and its true or false
            // result drives both the flag and dismissal.
            var assigned = await OnPictureSelected?.Invoke(Images, Model);
            okclicked = assigned;
            // The view is restored before Dismiss in either case, so a refused submit leaves the
            // dialog usable.
            Utils.ShowHideViewWithAnimation(viMain, progressMain, true, false, 110);
            if (assigned)
            {
                Dismiss();
            }
        }

        /// <summary>
        /// Closes without raising OnPictureSelected, so picture changes made in the dialog are not
        /// passed back.
        /// </summary>
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
        /// <summary>
        /// Handles the camera request and both storage request codes; results for any other code
        /// are neither handled nor passed to the base method.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == MY_CAMERA_PERMISSION_CODE)
            {
                try
                {
                    // Any() guards against an empty result array before the first entry is read.
                    if (grantResults.Any() && grantResults[0] == Permission.Granted)
                    {
                        // With camera permission granted, the camera tap flow runs again, so the
                        // camera writes to a MediaStore entry as in BtnCamera_Click.
                        BtnCamera_Click(this, EventArgs.Empty);
                    }
                    else
                    {
                        Utils.ToastShow(Context, Resource.String.nopermission, true);
                    }
                }
                catch (Java.Lang.Exception exc)
                {
                    ErrorManager.AddLog(exc);
                }
                catch (Exception exc)
                {
                    ErrorManager.AddLog(exc);
                }
                // The base method is called only for the camera request code.
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
            else if (requestCode == MY_PERMISSIONS_REQUEST_READ_EXTERNAL_STORAGE || requestCode == MY_PERMISSIONS_REQUEST_WRITE_EXTERNAL_STORAGE)
            {
                // Each storage code asks for one permission, so a grant here starts the capture
                // directly with a new MediaStore entry; the other storage permission is not
                // checked again.
                if (grantResults.Any() && grantResults[0] == Permission.Granted)
                {
                    Intent intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);


                    Android.Content.ContentValues values = new Android.Content.ContentValues();
                    values.Put(Android.Provider.MediaStore.Images.Media.InterfaceConsts.Title, "teacher_ec_file");
                    values.Put(Android.Provider.MediaStore.Images.Media.InterfaceConsts.Description, "from_camera");
                    tmpCameraImageUri = Activity.ContentResolver.Insert(Android.Provider.MediaStore.Images.Media.ExternalContentUri, values);

                    intent.PutExtra(Android.Provider.MediaStore.ExtraOutput, tmpCameraImageUri);
                    Activity.StartActivityForResult(intent, PICK_IMAGE_FROM_CAMERA);
                }
                else
                {
                    Utils.ToastShow(Context, "GET_ACCOUNTS Denied", true);
                }
            }
        }
        /// <summary>
        /// Decodes the bytes and scales the image so its longer side matches the target for that
        /// side while keeping the aspect ratio, then re-encodes it as JPEG at quality 100; it
        /// returns null on failure.
        /// </summary>
        public byte[] ResizeImage(byte[] imageData, float width, float height, bool reduce)
        {
            try
            {
                // Load the bitmap 
                BitmapFactory.Options options = new BitmapFactory.Options();
                options.InPurgeable = true;
                Bitmap originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options);
                int hg = originalImage.Height;
                int wd = originalImage.Width;

                // With reduce set, images are never enlarged: each target is clipped to the real
                // size, and when both sides are already smaller the input bytes are returned
                // unchanged.
                if (reduce)
                {
                    bool w = false, h = false;
                    if (wd < width)
                    {
                        width = wd;
                    }
                    else
                    {
                        w = true;
                    }
                    if (hg < height)
                    {
                        height = hg;
                    }
                    else
                    {
                        h = true;
                    }

                    if (!w && !h)
                        return imageData;

                }

                float newheight = 0;
                float newwidth = 0;

                // 4000x3000 with targets 1000x1000 takes the width branch: newwidth 1000, d1 = 4,
                // newheight 750; 800 wide by 3000 tall gives newheight 1000, d1 = 3, newwidth
                // 266.67, cut to 266.
                if (hg > wd)
                {
                    newheight = height;
                    float d1 = hg / height;
                    newwidth = wd / d1;
                }
                else
                {
                    newwidth = width;
                    float d1 = wd / width;
                    newheight = hg / d1;
                }
                // Create a resized bitmap
                Bitmap resizedImage = Bitmap.CreateScaledBitmap(originalImage, (int)(newwidth), (int)(newheight), true);
                // The original bitmap is recycled only after the scaled copy exists, and the copy
                // is recycled after encoding.
                originalImage.Recycle(); // Release resources
                using (MemoryStream stream = new MemoryStream())
                {
                    resizedImage.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                    resizedImage.Recycle(); // Release resources
                    return stream.ToArray(); // Return the resized image
                }
            }
            catch (Java.Lang.Exception exc)
            {
                ErrorManager.AddLog(exc);
                return null;
            }
            catch (Exception exc)
            {
                ErrorManager.AddLog(exc);
                return null;
            }
        }

        /// <summary>
        /// Returns true below Android M, when permissions come with installation, or when already
        /// granted; otherwise it starts a request, or shows the explanation dialog first, and
        /// returns false, so the caller has to retry after the result.
        /// </summary>
        public bool checkPermissionREAD_EXTERNAL_STORAGE(
      Context context)
        {
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.M)
            {
                // The context is cast to Activity for the rationale and request calls, so it must
                // be an Activity.
                if (ContextCompat.CheckSelfPermission(context,
                        Manifest.Permission.ReadExternalStorage)
                    != Permission.Granted)
                {
                    // Should we show an explanation?
                    if (ActivityCompat.ShouldShowRequestPermissionRationale((Activity)context,
                            Manifest.Permission.ReadExternalStorage))
                    {

                        showDialog("External storage", context,
                                Manifest.Permission.ReadExternalStorage);
                    }
                    else
                    {
                        ActivityCompat
                                .RequestPermissions((Activity)context,
                                        new string[] { Manifest.Permission.ReadExternalStorage },
                                        MY_PERMISSIONS_REQUEST_READ_EXTERNAL_STORAGE);
                    }
                    return false;
                }
                else
                {
                    return true;
                }

            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Same flow as the read check, but for write permission and its own request code.
        /// </summary>
        public bool checkPermissionWRITE_EXTERNAL_STORAGE(
    Context context)
        {
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.M)
            {
                if (ContextCompat.CheckSelfPermission(context,
                        Manifest.Permission.WriteExternalStorage)
                    != Permission.Granted)
                {
                    // Should we show an explanation?
                    if (ActivityCompat.ShouldShowRequestPermissionRationale((Activity)context,
                            Manifest.Permission.WriteExternalStorage))
                    {

                        showDialog("External storage", context,
                                Manifest.Permission.WriteExternalStorage);
                    }
                    else
                    {
                        ActivityCompat
                                .RequestPermissions((Activity)context,
                                        new string[] { Manifest.Permission.WriteExternalStorage },
                                        MY_PERMISSIONS_REQUEST_WRITE_EXTERNAL_STORAGE);
                    }
                    return false;
                }
                else
                {
                    return true;
                }

            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// Explanation dialog whose Yes button requests the given permission, always under the read
        /// request code; OnRequestPermissionsResult handles that code the same way as the write
        /// code.
        /// </summary>
        public void showDialog(string msg, Context context,
                        string permission)
        {
            AlertDialog.Builder alertBuilder = new AlertDialog.Builder(context);
            alertBuilder.SetCancelable(true);
            alertBuilder.SetTitle("Permission necessary");
            // The title and body are built from the msg argument plus fixed English text.
            alertBuilder.SetMessage(msg + " permission is necessary");
            alertBuilder.SetPositiveButton("Yes", (sn, ev) =>
            {
                ActivityCompat.RequestPermissions((Activity)context,
                                    new string[] { permission },
                                    MY_PERMISSIONS_REQUEST_READ_EXTERNAL_STORAGE);
            });
            AlertDialog alert = alertBuilder.Create();
            alert.Show();
        }

    }
}
