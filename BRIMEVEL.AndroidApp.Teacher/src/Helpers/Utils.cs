using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.SweetAlerts;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.ViewPager.Widget;
using Bumptech.Glide;
using Google.Android.Material.Snackbar;
using Java.Interop;
using Java.Net;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;
using Refractored.Controls;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Uri = Android.Net.Uri;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    internal partial class Utils
    {
        /// <summary>
        /// Bound to the main looper, so actions posted through it, as FinishByDelay does, run on
        /// the UI thread whichever thread posts them.
        /// </summary>
        static Android.OS.Handler handler = new Android.OS.Handler(Looper.MainLooper);

        public static int ProgressStep = 1;
        public static bool AnswerRate = true;
        public static AccessPagesModel AccessPages;
        /// <summary>
        /// Loaded once from the application context when the class is first initialized, and reused
        /// as the Glide placeholder by both SetUserPicture overloads.
        /// </summary>
        static readonly Drawable userPicPlaceholder=global::Android.App.Application.Context.GetDrawable(Resource.Drawable.placeholderpersonavatar);
        /// <summary>
        /// Null until the first SetUserPicture call builds it; after that, both overloads share the
        /// same options object.
        /// </summary>
        static Bumptech.Glide.Request.RequestOptions userPicOptions = null;
        /// <summary>
        /// Filled from string resources during type initialization, so index 0 holds the Sunday
        /// string and the entries follow the order written below.
        /// </summary>
        public static List<string> daysOfWeek = new List<string>()
        {
            global::Android.App.Application.Context.GetString(Resource.String.Sunday),
            global::Android.App.Application.Context.GetString(Resource.String.Monday),
            global::Android.App.Application.Context.GetString(Resource.String.Tuesday),
            global::Android.App.Application.Context.GetString(Resource.String.Wednesday),
            global::Android.App.Application.Context.GetString(Resource.String.Thursday),
            global::Android.App.Application.Context.GetString(Resource.String.Friday)
        };
        /// <summary>
        /// Queries the Data column of the content URI through the activity-managed cursor and
        /// returns that column's value from the first row. Nothing here catches exceptions, so a
        /// URI whose result lacks the column throws from GetColumnIndexOrThrow.
        /// </summary>
        public static string GetRealPathFromURI(Activity context, Uri contentUri)
        {
            string[] projection = { MediaStore.Images.Media.InterfaceConsts.Data };
            ICursor imageCursor = context.ManagedQuery(contentUri, projection, null, null, null);
            int image_column_index = imageCursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Data);
            // Only the first row is read, even if the query matches several.
            imageCursor.MoveToFirst();
            return imageCursor.GetString(image_column_index);
        }
      
        /// <summary>
        /// Asks the server for the size with a HEAD request, so no body is downloaded, and returns
        /// the parsed Content-Length. Returns -1 when the header is absent or not a number, and
        /// also when the request throws, for example on a network failure or an error status.
        /// </summary>
        public static long GetServerFileSizeByUrl(string url)
        {
            var fileSize = -1L;
            try
            {
                WebRequest wreq = WebRequest.Create(url);
                wreq.Method = "HEAD";
                using (WebResponse wresp = wreq.GetResponse())
                {
                    var l = -1L;
                    if (long.TryParse(wresp.Headers.Get("Content-Length"), out l))
                    {
                        fileSize = l;
                    }
                }
            }
            catch
            {
                fileSize = -1;
            }
            return fileSize;

        }


        /// <summary>
        /// Opens the URL in a browser. If the default handler for the view intent is the package in
        /// chromeBrowser or firefoxBrowser, that handler is launched directly with NewTask.
        /// Otherwise the intent is pinned first to firefoxBrowser, then to chromeBrowser, and if
        /// both launches fail it is sent with no package so the system resolves a handler. An
        /// exception from that last launch is not caught.
        /// </summary>
        internal static void OpenUrl(Android.Content.Context context,string url)
        {
            var builder = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            // MatchDefaultOnly limits resolution to activities that accept the default category.
            // When nothing resolves, pk is null and the null-conditional chain leaves
            // defaultBrowser null, which skips straight to the pinned attempts.
            var pk = context.PackageManager.ResolveActivity(builder,PackageInfoFlags.MatchDefaultOnly);
            var defaultBrowser = pk?.ActivityInfo?.PackageName;
            var chromeBrowser= "com.android.chrome";
            var firefoxBrowser = "org.mozilla.firefox";
            if (!string.IsNullOrEmpty(defaultBrowser))
            {
                if (defaultBrowser==chromeBrowser || defaultBrowser== firefoxBrowser)
                {
                    builder.AddFlags(ActivityFlags.NewTask);
                    context.StartActivity(builder);
                    return;
                }
            }

           
            // fn records that the firefoxBrowser launch threw and fc that the chromeBrowser launch
            // threw. The unrestricted launch runs only when both are set.
            var fn = false;
            var fc = false;
            builder.SetPackage(firefoxBrowser);
            try
            {
                context.StartActivity(builder);
            }
            catch (ActivityNotFoundException ex)
            {
                ErrorManager.AddLog(ex);
                fn = true;
            }
            // chromeBrowser is tried only after the firefoxBrowser launch threw
            // ActivityNotFoundException, meaning no activity in that package could take the
            // intent.
            if (fn)
            {
                try
                {
                    builder.SetPackage(chromeBrowser);
                    context.StartActivity(builder);
                }
                catch (ActivityNotFoundException ex)
                {
                    ErrorManager.AddLog(ex);
                    fc = true;
                }
            }

            if (fc && fn)
            {
                // Clearing the package removes the pin, so any installed activity that handles the
                // URL can be chosen.
                builder.SetPackage(null);
                context.StartActivity(builder);
            }
            
        }

        /// <summary>
        /// Runs finishAct on the UI thread about 2048 ms later through the shared main-looper
        /// handler. The caller returns immediately.
        /// </summary>
        internal static void FinishByDelay(Action finishAct)
        {
            handler.PostDelayed(finishAct,2048);
        }

        /// <summary>
        /// Reports whether the package has a launch intent. An installed package with no launcher
        /// activity therefore still yields false.
        /// </summary>
        public static bool ExistsPackage(Context context, string targetPackage)
        {
            try
            {
                return context.PackageManager.GetLaunchIntentForPackage(targetPackage) != null;
            }
            catch (PackageManager.NameNotFoundException e) { }

            return false;
        }
        internal static void Upload(global::Android.Content.Context context, byte[] thumbnail, string path)
        {
            try
            {
                // Moves the file name into a .thumbnail folder beside the original. For example,
                // a/b/photo.jpg becomes a/b/.thumbnail/photo.jpg.
                path = Path.Combine(Path.GetDirectoryName(path),".thumbnail", Path.GetFileName(path));
                var f = new UploadFileApiModel()
                {
                    ServerFilePath = path,
                    Progress = new UploadProgressEvents(),
                    LocalFileBinary = thumbnail
                };
                // Blocking on Result makes this method wait for the upload to finish. A failure
                // arrives wrapped in an AggregateException and is logged and swallowed, so the
                // caller gets no success signal.
                var upRes = HttpClientHelper.UploadAsync(context, f,true).Result;
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// Loads the file through Glide as a bitmap and returns it as bytes through ToByteArray.
        /// Returns null if loading or conversion throws.
        /// </summary>
        internal static async Task<byte[]> GetThumbnailByteArray(Android.Content.Context context, string file)
        {
            var result = await Task.Run(() =>
             {
                 try
                 {

                     var mRequestOptions = new Bumptech.Glide.Request.RequestOptions();
                     mRequestOptions.SkipMemoryCache(!mRequestOptions.IsMemoryCacheable);
                     mRequestOptions.DiskCacheStrategy_T(Bumptech.Glide.Load.Engine.DiskCacheStrategy.All);
                     mRequestOptions.DontAnimate_T();
                     mRequestOptions.DontTransform_T();
                     // Override asks Glide for a 10 by 10 pixel result, so the returned bytes are
                     // a tiny image rather than a full-size copy.
                     mRequestOptions.Override(10, 10);
                    // Submit().Get() blocks until Glide has produced the bitmap, which is why the
                    // whole load runs inside Task.Run instead of on the awaiting caller's thread.
                    var bm = Bumptech.Glide.Glide.With(context).AsBitmap().Load(file).Apply(mRequestOptions).Submit().Get() as Android.Graphics.Bitmap;
                    return bm.ToByteArray();
                 }
                 catch
                 {
                     return null;
                 }
             });
            return result;
        }

        /// <summary>
        /// Reads the IsConnected flag of the active network; having no active network gives false.
        /// Any exception is logged and falls through to true, so an error is reported as online.
        /// </summary>
        public static bool IsOnline(Context context)
        {
            try
            {
                var connectivity = context.GetSystemService("connectivity") as ConnectivityManager;
                var activeNetwork = connectivity.ActiveNetworkInfo;
                return activeNetwork != null && activeNetwork.IsConnected;
            }
            catch(global::Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch(global::System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            return true;
        }
      

        /// <summary>
        /// Cross-fades a content view against a progress bar over dur milliseconds, in one of three
        /// modes. With hideProgress, the view fades in from 0 to 1 and the bar is hidden once alpha
        /// passes 0.8. With gotOffline, the view fades out and the bar is hidden at the end.
        /// Otherwise the view fades out and the bar is shown when alpha reaches 0. Every exception
        /// is swallowed, including those raised inside the frame callbacks.
        /// </summary>
        public static void ShowHideViewWithAnimation(View view,View progressBar, bool hideProgress=true,bool gotOffline=false, int dur = 333)
        {
            try
            {

            if (hideProgress)
            {
                ValueAnimator va = ValueAnimator.OfFloat(0, 1);
                va.SetDuration(dur);
                    va.Update += (sender, e) =>
                    {
                        try
                        {

                            float animatedValue = (float)e.Animation.AnimatedValue;
                            view.Alpha = animatedValue;
                            // Hiding the bar at 0.8 rather than at 1 lets it vanish while the view
                            // is still finishing its fade-in. The visibility check stops Gone from
                            // being set again on every later frame.
                            if (animatedValue > 0.8f && progressBar.Visibility != ViewStates.Gone)
                            {
                                progressBar.Visibility = ViewStates.Gone;
                            }
                        }
                        catch
                        {

                        }
                        };
                va.Start();
            }
            else
            {
                if (gotOffline)
                {
                    ValueAnimator va = ValueAnimator.OfFloat(1, 0);
                    va.SetDuration(dur);
                        va.Update += (sender, e) =>
                        {
                            try
                            {

                                float animatedValue = (float)e.Animation.AnimatedValue;
                                view.Alpha = animatedValue;
                                // An OfFloat(1, 0) animator ends on exactly 0, so this branch
                                // fires on the final frame.
                                if (animatedValue == 0)
                                {
                                    progressBar.Visibility = ViewStates.Gone;
                                }
                            }
                            catch
                            {

                            }
                        };
                    va.Start();
                }
                else
                {
                    // If the view is already fully transparent, the method returns without
                    // animating and without touching the progress bar, so a repeated call does not
                    // restart the fade.
                    if (view.Alpha == 0)
                    {
                        return;
                    }
                    ValueAnimator va = ValueAnimator.OfFloat(1, 0);
                    va.SetDuration(dur);
                        va.Update += (sender, e) =>
                        {
                            try
                            {

                                float animatedValue = (float)e.Animation.AnimatedValue;
                                view.Alpha = animatedValue;
                                if (animatedValue == 0)
                                {
                                    // Unlike the offline branch, this one makes the bar visible
                                    // once the view has fully faded out.
                                    progressBar.Visibility = ViewStates.Visible;
                                }
                            }
                            catch
                            {

                            }
                        };
                    va.Start();                
                }
            }
            }
            catch
            {

            }
        }


        /// <summary>
        /// Always shows the fixed group drawable, whatever the model holds.
        /// </summary>
        internal static  void SetChatGroupPicture(CircleImageView iv,ImageGetAsyncBaseModel imgModel)
        {
            iv.SetImageResource(Resource.Drawable.nogroup);                
        }

        /// <summary>
        /// Handles the picture of an ImageView whose Tag holds a boxed int. When the model says it
        /// has a picture but holds no bytes yet, the bytes are fetched once in the background and
        /// stored on model.Picture, and then act receives the Tag on the UI thread so the caller
        /// can redraw that item. In every other case, including an exception, act is called at
        /// once. The background path needs iv.Context to be an Activity.
        /// </summary>
        public static void SetEducationalCalendarFilePicture(global::Android.Content.Context context, ImageView iv , ImageGetAsyncBaseModel model, Action<int> act)
        {
            try
            {
                if (model.HasPic)
                {
                    if (model.Picture == null||model.Picture.Length==0)
                    {
                        // RequestGetPicSent prevents duplicate fetches. It is never reset here,
                        // even when the fetch throws, so while it is set and Picture is still
                        // empty, this method does nothing, not even call act.
                        if (!model.RequestGetPicSent)
                        {
                            model.RequestGetPicSent = true;
                            Task.Run(async () =>
                            {
                                try
                                {
                            // The model is updated off the UI thread, and only the callback is
                            // marshalled back through RunOnUiThread. Exceptions from the fetch or
                            // the Tag cast are swallowed, which leaves act uncalled.
                            model.Picture= await WebApiImagesAsync.GetEducationalCalendarPicById(context, model.ItemId);
                                    ((Activity)iv.Context).RunOnUiThread(() =>
                                    {
                                        act((int)iv.Tag);
                                    });
                                }
                                catch
                                {

                                }

                            });
                        }
                    }
                    else
                    {
                        act((int)iv.Tag);
                    }
                }
                else
                {
                    act((int)iv.Tag);
                }
            }
            catch
            {
                act((int)iv.Tag);
            }
        }

        /// <summary>
        /// Follows the same pattern for a dynamic model. Its members Picture, UserImageView,
        /// RequestGetPicSent and ClassId are bound at run time, so a missing member throws and
        /// lands in the outer catch, which shows the placeholder. Stored bytes are decoded straight
        /// into the view. Otherwise the placeholder is shown, the picture is fetched once by
        /// ClassId, and act receives the Tag of UserImageView on the UI thread.
        /// </summary>
        public static void SetBestUserPicture(dynamic model,Action<int> act)
        {
            try
            {
                if (model.Picture == null || model.Picture.Length == 0)
                {
                    ((ImageView)model.UserImageView).SetImageResource(Resource.Drawable.placeholderpersonavatar);
                    // The placeholder is set on every call that finds no bytes, so the view shows
                    // it until the fetch completes and act is called.
                    if (!model.RequestGetPicSent)
                    {
                        model.RequestGetPicSent = true;
                        Task.Run(async () =>
                        {
                            try
                            {
                                model.Picture = await WebApiImagesAsync.GetBestStudentPic(model.ClassId);
                                ((Activity)((ImageView)model.UserImageView).Context).RunOnUiThread(() =>
                                {
                                    try
                                    {
                                        // This inner try keeps a failing Tag cast from throwing
                                        // out of the UI-thread callback.
                                        act((int)model.UserImageView.Tag);
                                    }
                                    catch
                                    {

                                    }
                                });
                            }
                            catch
                            {

                            }
                        });
                    }
                }
                else
                {
                    ((ImageView)model.UserImageView).SetImageBitmap( ((byte[])model.Picture).ToBitmap());
                }
            }
            catch
            {
                ((ImageView)model.UserImageView).SetImageResource(Resource.Drawable.placeholderpersonavatar);
            }
        }

        /// <summary>
        /// Loads model.Avatar into the circle view with Glide, using the shared placeholder and the
        /// shared options with disk caching set to All. Glide performs the load asynchronously. If
        /// building the request throws, the placeholder resource is set directly.
        /// </summary>
        public static void SetUserPicture(CircleImageView iv, ImageGetAsyncBaseModel model)
        {
            try
            {
                // Built on first use, then reused by every later call of either overload.
                if (userPicOptions == null)
                {
                    userPicOptions = new Bumptech.Glide.Request.RequestOptions();
                    userPicOptions.SkipMemoryCache(false);
                    userPicOptions.DiskCacheStrategy_T(Bumptech.Glide.Load.Engine.DiskCacheStrategy.All);
                    userPicOptions.DontAnimate_T();
                    userPicOptions.DontTransform_T();
                }
                Bumptech.Glide.Glide.With(iv.Context).Load(model.Avatar).Placeholder(userPicPlaceholder).Apply(userPicOptions).Into(iv);
            }
            catch
            {
                iv.SetImageResource(Resource.Drawable.placeholderpersonavatar);
            }
        }

        /// <summary>
        /// Does the same job as the CircleImageView overload for a _BaseCircleImageView, sharing
        /// userPicOptions and the placeholder with it.
        /// </summary>
        public static void SetUserPicture(_BaseCircleImageView iv,ImageGetAsyncBaseModel model)
        {
            try
            {
                if (userPicOptions == null)
                {
                    userPicOptions = new Bumptech.Glide.Request.RequestOptions();
                    userPicOptions.SkipMemoryCache(false);
                    userPicOptions.DiskCacheStrategy_T(Bumptech.Glide.Load.Engine.DiskCacheStrategy.All);
                    userPicOptions.DontAnimate_T();
                    userPicOptions.DontTransform_T();
                }
                Bumptech.Glide.Glide.With(iv.Context).Load(model.Avatar).Placeholder(userPicPlaceholder).Apply(userPicOptions).Into(iv);
            }
            catch
            {
                iv.SetImageResource(Resource.Drawable.placeholderpersonavatar);
            }
        }
        /// <summary>
        /// Settable only inside the assembly; ExitApp sends it as the FirebaseToken entry of the
        /// logout request.
        /// </summary>
        public static string FirebaseToken { get; internal set; }
        /// <summary>
        /// Returns the package's versionName from the PackageManager, or an empty string if the
        /// lookup throws.
        /// </summary>
        public static string GetCurrentVersion(Context context)
        {
          

            try
            {
                return context.ApplicationContext.PackageManager.GetPackageInfo(context.ApplicationContext.PackageName, 0).VersionName;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Caches the display size, filled by whichever of ScreenWidth, ScreenHeight or
        /// getScreenWidth runs first. Later calls return the cached value unchanged, whatever
        /// activity they pass, so a later rotation or window change is not reflected.
        /// </summary>
        private static Android.Graphics.Point size;

        /// <summary>
        /// Returns the cached display width in pixels, filling the cache on first use. Any
        /// exception is logged and 0 is returned.
        /// </summary>
        public static int ScreenWidth(global::Android.App.Activity activity)
        {
            try
            {

                if (size == null)
                {
                    Display display = activity.WindowManager.DefaultDisplay;
                    size = new Android.Graphics.Point();
                    display.GetSize(size);
                }
                return size.X;
            }
            catch (global::Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (global::System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            return 0;
        }

        /// <summary>
        /// Height counterpart of ScreenWidth: reads Y from the same cached point and returns 0 on
        /// failure.
        /// </summary>
        public static int ScreenHeight(global::Android.App.Activity activity)
        {
            try
            {

                if (size == null)
                {
                    Display display = activity.WindowManager.DefaultDisplay;
                    size = new Android.Graphics.Point();
                    display.GetSize(size);
                }
                return size.Y;
            }
            catch (global::Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (global::System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            return 0;
        }


        /// <summary>
        /// Same as ScreenWidth but without exception handling, so a failure to reach the display
        /// propagates to the caller.
        /// </summary>
        public static int getScreenWidth(Activity activity)
        {
            if (size == null)
            {
                Display display = activity.WindowManager.DefaultDisplay;
                size = new Android.Graphics.Point();
                display.GetSize(size);
            }
            return size.X;
        }

        /// <summary>
        /// Decodes base64 with Android's Base64 using default flags, then decodes the bytes as an
        /// image. BitmapFactory returns null for bytes that aren't a decodable image. Malformed
        /// base64 throws, which is logged and also gives null.
        /// </summary>
        public static Android.Graphics.Bitmap decodeString64(string image)
        {
            try
            {
                byte[] imgBytes = Android.Util.Base64.Decode(image, Base64Flags.Default);
                return Android.Graphics.BitmapFactory.DecodeByteArray(imgBytes, 0, imgBytes.Length);
            }
            catch(global::Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch(global::System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            return null;
        }

        /// <summary>
        /// Uses the .NET base64 decoder rather than Android's. Null or empty input returns null
        /// without logging; invalid input throws FormatException, which is logged and also gives
        /// null.
        /// </summary>
        public static byte[] DecodeString64ToByte(string image)
        {
            try
            {
                if (string.IsNullOrEmpty(image))
                {
                    return null;
                }
                return System.Convert.FromBase64String(image);
            }
            catch(global::Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch(global::System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            return null;
        }

        /// <summary>
        /// Returns true only when a running process carries the package's own name and has
        /// foreground importance. A background or absent process, a null process list or any
        /// exception gives false.
        /// </summary>
        public static bool CheckIsAppRuning(Context context)
        {
            try
            {
                ActivityManager actMngr = context.GetSystemService(Android.Content.Context.ActivityService) as ActivityManager;
                var procInfo = actMngr.RunningAppProcesses;
                var currentProc = context.PackageName;
                if (procInfo != null)
                {
                    foreach (var tsk in procInfo)
                    {
                        if (tsk.ProcessName.Equals(currentProc) && tsk.Importance == Importance.Foreground)
                        {
                            return true;
                        }
                    }

                }
            }
            catch(global::Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch(global::System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            return false;
        }
        public partial class Alert
        {
            /// <summary>
            /// Shows a non-cancellable progress alert titled with the Loading string and returns
            /// the IDisposable from ShowAlert. Returns null when the context isn't an
            /// AppCompatActivity or is already destroyed, so callers must allow for null.
            /// </summary>
            public static System.IDisposable ProgressDialog(Context context)
            {
                if (!(context is AppCompatActivity))
                {
                    return null;
                }
                try
                {

                    // If reading IsDestroyed throws, the exception is ignored and the alert is
                    // still shown.
                    if ((context as AppCompatActivity).IsDestroyed)
                    {
                        return null;
                    }
                }
                catch
                {

                }
                // Init receives a provider returning this activity on every call, just before the
                // alert is shown.
                InteractiveAlerts.Init(() => (context as AppCompatActivity));
                var config = new InteractiveAlertConfig()
                {
                    Message = "",
                    Title = context.GetString(Resource.String.Loading),
                    IsCancellable = false,
                    Style = InteractiveAlertStyle.Progress,
                    DismissAction = null,
                    Font=FontSystem.Get_iran_sans(context)
                };

                return InteractiveAlerts.Instance.ShowAlert(config);
            }
            /// <summary>
            /// Shows an InteractiveAlerts dialog with the given style, title, text and optional
            /// buttons, after the same AppCompatActivity and IsDestroyed checks as ProgressDialog.
            /// The config is built non-cancellable, and dismissAction is passed straight through to
            /// it.
            /// </summary>
            public static void ShowAlert(Context context,string title,string txt,InteractiveAlertStyle alertType, InteractiveActionButton confirmButton = null, InteractiveActionButton cancelButton = null,System.Action dismissAction=null)
            {
                if (!(context is AppCompatActivity))
                {
                    return ;
                }
                try
                {

                    if ((context as AppCompatActivity).IsDestroyed)
                    {
                        return  ;
                    }
                }
                catch
                {

                }
                InteractiveAlerts.Init(() => (context as AppCompatActivity));
                InteractiveAlertConfig config = new InteractiveAlertConfig
                {
                    Message = txt,
                    Title = title,
                    IsCancellable = false,
                    Style = alertType,
                    DismissAction = dismissAction,
                    Font=FontSystem.Get_iran_sans(context)
                };
                // With no buttons supplied, a default OK button is added whose action returns
                // true. When either button is supplied, only the supplied ones are set, so passing
                // just a cancel button leaves no OK button.
                if (confirmButton == null && cancelButton == null)
                {
                    config.OkButton = new InteractiveActionButton()
                    {
                        Title = context.GetString(Resource.String.OK),
                        Action = () =>
                        {
                            return true;
                        }
                    };
                }
                else
                {
                    if (confirmButton != null)
                    {
                        config.OkButton = confirmButton;

                    }
                    if (cancelButton != null)
                    {
                        config.CancelButton = cancelButton;
                    }
                }
                InteractiveAlerts.Instance.ShowAlert(config);
            }
        }

        /// <summary>
        /// Shows msg as a Snackbar and falls back to a styled Toast if that throws. Returns
        /// silently when the context isn't an Activity or is finishing. A null or empty msg is
        /// replaced by the error_0000 string. Posting through RunOnUiThread lets callers use this
        /// from any thread.
        /// </summary>
        public static void ToastShow(Context context, string msg,bool isLong=true)
        {
            if (!(context is Activity))
            {
                return;
            }
            if ((context as Activity).IsFinishing)
            {
                return;
            }
            if (string.IsNullOrEmpty(msg))
            {
                msg = context.GetString(Resource.String.error_0000);
            }
            try
            {

                (context as Activity).RunOnUiThread(() =>
                {
                    try
                    {
                        // Android.Resource.Id.Content is the activity's root content frame, so the
                        // snackbar attaches there whatever layout the activity uses.
                        var sb = Snackbar.Make((context as Activity).FindViewById(Android.Resource.Id.Content), msg, isLong ? Snackbar.LengthLong : Snackbar.LengthShort);
                        sb.Show();
                    }
                    catch(global::System.Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                        try
                        {
                            ToastLength tlength = isLong ? ToastLength.Long : ToastLength.Short;
                            var to = Toast.MakeText(context, msg, tlength);
                            // Toast.View can be null, so the frame, font and padding are applied
                            // only when a view exists; the toast is shown either way. The styling
                            // assumes the first child of that view is a TextView.
                            if (to.View!=null)
                            {
                                to.View.SetBackgroundResource(Resource.Drawable.ToastFrame);
                                var tv = (to.View as ViewGroup).GetChildAt(0) as TextView;
                                tv.Typeface = FontSystem.Get_iran_sans(context);
                                tv.TextSize = 14;
                                tv.SetPadding(5, 0, 5, 0);
                            }
                            to.Show();
                        }
                        catch (global::System.Exception exx)
                        {
                            ErrorManager.AddLog(exx);
                        }
                    }
                });
            }
            catch
            {

            }
        }
        /// <summary>
        /// Resource-id variant that shows only a styled Toast. It shows it only when
        /// CheckIsAppRuning finds the app in the foreground and the activity is neither finishing
        /// nor destroyed. If the context isn't an Activity, the as-cast gives null, and the
        /// resulting exception is caught and logged.
        /// </summary>
        public static void ToastShow(Context context,int msgResource, bool isLong = true)
        {
            try
            {

                if (CheckIsAppRuning(context))
                {
                    if ((context as Activity).IsFinishing)
                    {
                        return;
                    }
                    if ((context as Activity).IsDestroyed)
                    {
                        return;
                    }
                    
                        ToastLength tlength = isLong ? ToastLength.Long : ToastLength.Short;
                        (context as Activity).RunOnUiThread(() =>
                        {
                            var to = Toast.MakeText(context, msgResource,tlength);
                            // Unlike the string overload, a toast without a view is dropped rather
                            // than shown plain.
                            if (to.View == null)
                            {
                                return;
                            }
                            to.View.SetBackgroundResource(Resource.Drawable.ToastFrame);
                            ((to.View as ViewGroup).GetChildAt(0) as TextView).Typeface = FontSystem.Get_iran_sans(context);
                            ((to.View as ViewGroup).GetChildAt(0) as TextView).TextSize = 14;
                            ((to.View as ViewGroup).GetChildAt(0) as TextView).SetPadding(10, 0, 10, 0);
                            to.Show();
                        }
                        );
                    
                   
                }
            }
            catch(global::Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch(global::System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }

        }
      

        /// <summary>
        /// Logs out on a background task in a fixed order. It marks the logged-in academy row as
        /// logged out locally, posts the device identifiers and the stored token to the logout
        /// endpoint, and on success replaces the stored academy list with the server's. The session
        /// token is cleared after that whether or not any step failed. FinishAffinity runs when
        /// exit is true.
        /// </summary>
        public static async Task ExitApp(Activity context,bool exit=true)
        {
            await Task.Run(async () =>
            {
                try
                {
                    var db = new DB();
                    // Only the first row with IsLogin set is cleared.
                    var tblh=db.Table<Tbl_Academy>().Where(x => x.IsLogin).FirstOrDefault();
                    if (tblh!=null)
                    {
                        tblh.IsLogin = false;
                        db.Update(tblh);
                    }
                    string logOut;
                    // SpecialApp.IsSpecial chooses which of the two AppConstant logout endpoints
                    // is called.
                    if (SpecialApp.IsSpecial)
                    {
                        logOut = AppConstant.LogoutPrivate;
                    }
                    else
                    {
                        logOut = AppConstant.Logout;
                    }
                    var DeviceId = MyFirebaseIIDService.GetDeviceID(context.ContentResolver);
                    var DeviceInfo = MyFirebaseIIDService.GetDeviceInfo(context);
                    var pid = MyFirebaseIIDService.GetFirebaseProjectId();
                    var param = new Dictionary<string, string>() {
                                {  "DeviceId", DeviceId},
                                {  "FirebaseToken", Helpers.Utils.FirebaseToken},
                                {  "PlatformId",AppConstant.PlatformType },
                                {  "DeviceInfo", DeviceInfo },
                                {  "FirebaseProjectId", pid }
                            };
                    // useCookie is true, so this needs the session token; that is why the token is
                    // cleared only after the request.
                    var result = await HttpClientHelper.RequestWebApiAsync(logOut, RequestTypes.PostDataByDictionary, null, param, true);
                    if (result.Success)
                    {
                        try
                        {
                            var str = result.Content;
                            if (str==null)
                            {
                                // No content is read as an empty list, so the stored schools stay;
                                // the token is still cleared and exit still runs below.
                                str = "[]";
                            }
                            var academys = JsonConvert.DeserializeObject<List<AcademyModel>>(str);
                            // A null or empty list leaves the existing rows untouched. Otherwise
                            // the table is wiped and refilled inside one transaction, so a failure
                            // partway through rolls back to the previous rows.
                            if (academys != null&&academys.Count>0)
                            {
                                var rec = new DB();
                                try
                                {
                                    rec.BeginTransaction();
                                    rec.CreateTable<Tbl_Academy>();
                                    rec.DeleteAll(rec.Table<Tbl_Academy>().Table);
                                    List<Tbl_Academy> l = new List<Tbl_Academy>();
                                    foreach (var item in academys)
                                    {
                                        // Each new row keeps the server's user name but gets a
                                        // blank password and IsLogin false, so no account stays
                                        // signed in after logout.
                                        l.Add(new Tbl_Academy()
                                        {
                                            AcademyId = item.AcademyId,
                                            AcademyName = item.AcademyName,
                                            AcademyLogo = item.AcademyLogo,
                                            BranchId = item.BranchId,
                                            IsLogin = false,
                                            Password = "",
                                            UserName = item.UserName,
                                            PortalUrl= item.PortalUrl
                                        });
                                    }
                                    rec.InsertAll(l,true);
                                    rec.Commit();
                                }
                                catch
                                {
                                    rec.Rollback();
                                }
                            }
                         
                        }
                        catch(global::Java.Lang.Exception ex)
                        {
                            ErrorManager.AddLog(ex);
                        }
                        catch(global::System.Exception ex)
                        {
                            ErrorManager.AddLog(ex);
                        }
                    }
                }
                catch
                {

                }
                // Sits after the try, so it is reached even when the request or DB work throws;
                // the outer catch swallows those exceptions without logging.
                PreferencesManager.ClearSessionToken();
                if (exit)
                {
                    // Called inside the Task.Run body, so it runs on a thread-pool thread rather
                    // than the caller's.
                    context.FinishAffinity();
                }
                });
        }

        /// <summary>
        /// Convenience overloads that forward to Alert.ShowAlert without custom buttons, so the
        /// default OK button is used; alertType defaults to Error.
        /// </summary>
        public static void ShowAlert(Context context,string title,string txt, InteractiveAlertStyle alertType = InteractiveAlertStyle.Error, Action dismissAction = null)
        {
            Alert.ShowAlert(context,title, txt, alertType,null,null,dismissAction);
        }
        /// <summary>
        /// The single text is passed as the title, and the message is left empty.
        /// </summary>
        public static void ShowAlert(Context context,string txt, InteractiveAlertStyle alertType = InteractiveAlertStyle.Error, Action dismissAction = null)
        {
            Alert.ShowAlert(context, txt, "", alertType, null, null, dismissAction);
        }
        /// <summary>
        /// Resolves the string resource and, like the overload above, uses it as the title with an
        /// empty message.
        /// </summary>
        public static void ShowAlert(Context context,int txtId, InteractiveAlertStyle alertType = InteractiveAlertStyle.Error, Action dismissAction = null)
        {
            Alert.ShowAlert(context, context.GetString(txtId), "", alertType, null, null, dismissAction);
        }
        public class Animation
        {
            /// <summary>
            /// Blinks the view count times. Each cycle fades alpha from 1 to 0 over duration ms and
            /// back to 1, and the end of the fade-in starts the next cycle with count reduced by
            /// one. With the defaults, three cycles of 512 ms out and 512 ms in take about 3072 ms.
            /// Each call returns at once; later cycles start from animation end callbacks.
            /// </summary>
            internal static void HideShow(View view, int duration = 512, int count = 3)
            {
                if (count == 0)
                {
                    return;
                }
                ValueAnimator va = ValueAnimator.OfFloat(1, 0);
                    va.SetDuration(duration);
                        va.Update += (sender, e) =>
                        {
                            try
                            {

                                float animatedValue = (float)e.Animation.AnimatedValue;
                                view.Alpha = animatedValue;
                            }
                            catch
                            {

                            }
                        };
                    va.Start();
                
                    // The end handler is attached after Start, which still works because the end
                    // event fires on a later frame, not during Start.
                    va.AnimationEnd += delegate
                    {
                        ValueAnimator va = ValueAnimator.OfFloat(0, 1);
                        va.SetDuration(duration);
                            va.Update += (sender, e) =>
                            {
                                try
                                {


                                    float animatedValue = (float)e.Animation.AnimatedValue;
                                    view.Alpha = animatedValue;
                            }
                            catch
                            {

                            }
                            };
                        va.Start();
                        va.AnimationEnd += (e, s) =>
                         {
                             // --count decrements the captured count before the call, so each
                             // nested call receives one less. With count 3, the calls receive 3,
                             // 2, 1 and 0, and the last returns at once.
                             HideShow(view, duration, --count);
                         };
                    };

            }
        }

        /// <summary>
        /// check is service running
        /// </summary>
        /// <param name="serviceName">full name of service</param>
        /// <returns></returns>
        public static bool IsMyServiceRunning(Context context,string serviceName)
        {
            try
            {
                ActivityManager manager = context.GetSystemService(Context.ActivityService) as ActivityManager;
                // Compares each running service's class name with serviceName exactly, so a short
                // name won't match a fully qualified one; int.MaxValue asks for the whole list.
                // Any failure is logged and reported as not running.
                return manager.GetRunningServices(int.MaxValue).Any(x => x.Service.ClassName.Equals(serviceName));
            }
            catch(global::Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch(global::System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            return false;
        }

        /// <summary>
        /// Unit names, indexed by how many times GetFileSize divided by 1024.
        /// </summary>
        private static readonly string[] SizeSuffixes = { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
        
        /// <summary>
        /// Formats a local file's length with one decimal and a binary unit; a missing file counts
        /// as 0 and gives 0.0 bytes. The loop divides by 1024 while the rounded quotient is at
        /// least 1. For example, 1536 bytes gives 1.5, which rounds to 2, so one division yields
        /// 1.5 KB; 1000 bytes gives about 0.98, which rounds to 1, so it shows as 1.0 KB.
        /// </summary>
        internal static string GetFileSize(string localFile)
        {
            long len = 0;
            if (File.Exists(localFile))
            {
                 FileInfo f = new FileInfo(localFile);
                 len= f.Length;
            }
            int order = 0;
            decimal size = len;
            while (Math.Round(size / 1024) >= 1)
            {
                size = size / 1024;
                order++;
            }
            // The n1 format uses the current culture's group and decimal separators.
            string result = String.Format("{0:n1} {1}", size, SizeSuffixes[order]);
            return result;
        }

        /// <summary>
        /// Applies the same formatting to a known byte count. For example, 512 bytes gives 0.5,
        /// which Math.Round sends to the even value 0, so the result stays 512.0 bytes.
        /// </summary>
        internal static string GetFileSize(long value)
        {
            int order = 0;
            decimal size = value;
            while (Math.Round(size / 1024)>=1)
            {
                 size = size / 1024;
                order++;
            }
            string result = String.Format("{0:n1} {1}", size, SizeSuffixes[order]);
            return result;
        }

        internal static bool OpenInMarket(Context context, string packageName)
        {
            try
            {
                Intent intent = new Intent(Intent.ActionView);
                intent.SetData(Android.Net.Uri.Parse("bazaar://details?id="+packageName));
                intent.SetPackage("com.farsitel.bazaar");
                context.StartActivity(intent);
                return true;
            }
            catch
            {
                try
                {
                    context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + packageName)));
                    return true;
                }
                catch
                {
                    return false;
                }
               
            }
        }

      
    }
}
