/*
 * Static helpers for connectivity and package checks, chart line data sets, fade animations, Glide
 * image loading, screen size, base64 decoding, snackbars, toasts, alerts, logout and readable file
 * sizes. The toast and alert helpers act only on an Activity and do nothing, or return null, for
 * any other Context or a finishing or destroyed one. Static state is shared: avatar Glide options
 * built on first use, one screen-size Point cached by whichever size method runs first, and the
 * Firebase token sent at logout. ExitApp marks the academy logged out, posts the logout, may
 * replace the academy table with the server's list, clears the session token and, when asked,
 * calls FinishAffinity.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using BRIMEVEL.AndroidApp.Student.Database;
using Firebase.Messaging;
using Google.Android.Material.Snackbar;
using MikePhil.Charting.Data;
using MikePhil.Charting.Interfaces.Datasets;
using Newtonsoft.Json;
using BRIMEVEL.AndroidApp.Student.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Android.Animation;
using System.Threading.Tasks;
using Android.SweetAlerts;
using AndroidApplication = Android.App.Application;
using AndroidAppCompatActivity = AndroidX.AppCompat.App.AppCompatActivity;
using Activity = Android.App.Activity;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    class Utils
    {
        public static bool AnswerRate = true;

        /// <summary>
        /// Loaded once from the application context when the class is first used; each avatar
        /// request in SetUserPicture shares this one drawable.
        /// </summary>
        static readonly Drawable userPicPlaceholder = AndroidApplication.Context.GetDrawable(Resource.Drawable.defaultUserProfile);
        /// <summary>
        /// Built on the first SetUserPicture call and reused by later ones; null means not built
        /// yet.
        /// </summary>
        static RequestOptions userPicOptions = null;
        /// <summary>
        /// Indexed by how many times GetFileSize divided by 1024, so index 0 is bytes, 1 is KB and
        /// 3 is GB.
        /// </summary>
        static readonly string[] SizeSuffixes = { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };

        /// <summary>
        /// Screen size shared by getScreenWidth, getScreenHeight and GetSize; the two getters fill
        /// it only while it is null, so they keep returning the first size found.
        /// </summary>
        static Point size;

        public static AccessPagesModel AccessPages;

        public static string GetRealPathFromURI(Activity context, Android.Net.Uri contentUri)
        {
            // Asks the content resolver, through the activity's managed query, for the Data column
            // of the given URI and reads it from the first row.
            var proj = new[] { MediaStore.Video.Media.InterfaceConsts.Data };

            var loader = context.ManagedQuery(contentUri, proj, null, null, null);

            var column_index = loader.GetColumnIndexOrThrow(MediaStore.Video.Media.InterfaceConsts.Data);
            loader.MoveToFirst();
            return loader.GetString(column_index);
        }

        /// <summary>
        /// Reports whether the active network is connected; null network info means offline.
        /// </summary>
        public static bool IsOnline(Context context)
        {
            try
            {
                var cm = (Android.Net.ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
                NetworkInfo netInfo = cm.ActiveNetworkInfo;
                return netInfo != null && netInfo.IsConnected;
            }
            catch (Java.Lang.Exception e) { ErrorManager.AddLog(e); }
            catch (System.Exception e) { ErrorManager.AddLog(e); }

            // Reached only when an exception was caught: it is logged and the device is treated as
            // online, so the caller goes ahead with its request.
            return true;
        }

        /// <summary>
        /// Version name from the app's own package info; any failure gives an empty string.
        /// </summary>
        public static string GetCurrentVersion(Context context)
        {
            try
            {
                return context.ApplicationContext.PackageManager.GetPackageInfo(context.ApplicationContext.PackageName, 0).VersionName;
            }
            catch { return ""; }
        }

        /// <summary>
        /// True when the package manager knows targetPackage; only NameNotFoundException maps to
        /// false, and any other exception reaches the caller.
        /// </summary>
        public static bool ExistsPackage(Context context, string targetPackage)
        {
            try
            {
                Android.Content.PM.PackageInfo info = context.PackageManager.GetPackageInfo(targetPackage, Android.Content.PM.PackageInfoFlags.MetaData);
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one styled data set per score, including the first; an empty list gives an
        /// empty result.
        /// </summary>
        public static List<ILineDataSet> SetChartData(List<ChartScore> chartScoreList)
        {
            // Capacity is one more than the score count; each score adds exactly one set.
            var data = new List<ILineDataSet>(chartScoreList.Count + 1);

            for(int index = 0; index < chartScoreList.Count; index++)
            {
                var score = chartScoreList[index];
                // The list index doubles as the colour index, so with 12 scores the one at index
                // 11 gets colors[1], as CreateChartSpot takes it modulo 10.
                data.Add(CreateChartSpot(score, index));
            }

            return data;
        }

        /// <summary>
        /// The set is created with an empty entry list, so it carries the skill title as its label
        /// and the styling: palette colour, solid line, no value labels, straight segments.
        /// </summary>
        public static MikePhil.Charting.Data.LineDataSet CreateChartSpot(ChartScore score, int color)
        {
            var spots = new List<Entry>();

            var lineDataSet = new MikePhil.Charting.Data.LineDataSet(spots, score.SkillTitle);
            // The palette index wraps every ten: color 13 uses colors[3].
            lineDataSet.Color = (int)AppConstant.colors[color % 10];
            lineDataSet.DisableDashedLine();
            lineDataSet.SetDrawValues(false);
            lineDataSet.SetMode(MikePhil.Charting.Data.LineDataSet.Mode.Linear);

            return lineDataSet;
        }

        /// <summary>
        /// Sends a HEAD request so only headers come back, and reads Content-Length as the size in
        /// bytes.
        /// </summary>
        public static long GetServerFileSizeByUrl(string url)
        {
            long fileSize = -1;

            try
            {
                WebRequest request = WebRequest.Create(url);
                request.Method = "HEAD";
                using (WebResponse response = request.GetResponse())
                {
                    long contentLength;
                    // A missing or non-numeric header leaves fileSize at -1.
                    if (long.TryParse(response.Headers.Get("Content-Length"), out contentLength))
                    {
                        fileSize = contentLength;
                    }
                }

            }
            catch
            {
                // Any failure of the request, such as a bad URL or an error status, also gives -1,
                // so -1 means the size is unknown in every case.
                fileSize = -1;
            }

            return fileSize;
        }
        /// <summary>
        /// Builds one line from the scores in list order: x runs 1, 2, 3 and so on, y is SkillScore
        /// and Date is attached to each entry as its data. The label comes from scores[0], so the
        /// list must not be empty; line and circles share colors[color % 10].
        /// </summary>
        public static LineDataSet createChartSpot(List<Models.ClassScore.DetailScore> scores, int color)
        {
            var index = 1;
            var spots = new List<Entry>();
            foreach (Models.ClassScore.DetailScore entry in scores)
                spots.Add(new Entry(index++, entry.SkillScore, entry.Date));

            var lineDataSet = new LineDataSet(spots, scores[0].SkillTitle);
            lineDataSet.DisableDashedLine();
            lineDataSet.SetDrawValues(false);
            lineDataSet.SetMode(MikePhil.Charting.Data.LineDataSet.Mode.Linear);
            lineDataSet.Color = (int)AppConstant.colors[color % 10]; ;
            lineDataSet.SetCircleColor((int)AppConstant.colors[color % 10]);

            return lineDataSet;
        }

        /// <summary>
        /// With hasData true, fades the view in while the progress bar fades out over 315 ms.
        /// With false, the progress bar comes back and the view fades out. Both views are updated
        /// in every animation frame.
        /// </summary>
        public static void ShowHideViewWithAnimation(View view, View progressBar, bool hasData = true)
        {
            try
            {
                if (hasData)
                {
                    // Setting alpha 0 before making the view visible keeps it from showing at full
                    // opacity before the first frame.
                    view.Alpha = 0;
                    view.Visibility = ViewStates.Visible;
                    ValueAnimator colorAnimation = ValueAnimator.OfFloat(0, 1);
                    colorAnimation.SetDuration(315);
                    colorAnimation.Update += delegate (object sender, ValueAnimator.AnimatorUpdateEventArgs e)
                    {
                        var value = (float)e.Animation.AnimatedValue;
                        view.Alpha = value;
                        // The two alphas always add up to 1: when the animated value is 0.4 the
                        // view is at 0.4 and the progress bar at 0.6.
                        progressBar.Alpha = 1 - (float)e.Animation.AnimatedValue;
                    };
                    colorAnimation.AnimationEnd += delegate (object s, EventArgs e)
                    {
                        // The progress bar leaves the layout once the fade-in ends.
                        progressBar.Visibility = ViewStates.Gone;

                        if (view.Alpha == 1)
                        {
                            view.Visibility = ViewStates.Visible;
                        }
                    };
                    colorAnimation.Start();
                }
                else
                {
                    // In this branch the progress bar starts invisible and rises to alpha 1 while
                    // the view falls from 1 to 0; the bar stays visible afterwards.
                    progressBar.Alpha = 0;
                    progressBar.Visibility = ViewStates.Visible;

                    ValueAnimator colorAnimation = ValueAnimator.OfFloat(1, 0);
                    colorAnimation.SetDuration(315);
                    colorAnimation.Update += delegate (object sender, ValueAnimator.AnimatorUpdateEventArgs e)
                    {
                        var value = (float)e.Animation.AnimatedValue;
                        view.Alpha = value;
                        progressBar.Alpha = 1 - (float)e.Animation.AnimatedValue;
                    };
                    colorAnimation.AnimationEnd += delegate (object s, EventArgs e)
                    {
                        // The view leaves the layout only if the animation actually reached alpha
                        // 0.
                        if (view.Alpha == 0)
                        {
                            view.Visibility = ViewStates.Gone;
                        }
                    };
                    colorAnimation.Start();
                }
            }
            catch (Java.Lang.Exception e) { ErrorManager.AddLog(e); }
            catch (System.Exception e) { ErrorManager.AddLog(e); }
        }

        #region ChatFeature
        internal static void SetChatGroupPicture(Refractored.Controls._BaseCircleImageView iv, ImageGetAsyncBaseModel imgModel)
        {
            // Each chat group shows the same bundled group picture.
            iv.SetImageResource(Resource.Drawable.chatGroupProfile);
        }
        #endregion
        #region Picture

        static void ShowRetryConnectionView(View retryConnection)
        {
            retryConnection.Alpha = 0;
            retryConnection.Visibility = ViewStates.Visible;
            ValueAnimator colorAnimation = ValueAnimator.OfFloat(0, 1);
            colorAnimation.SetDuration(133);
            colorAnimation.Update += delegate (object sender, ValueAnimator.AnimatorUpdateEventArgs e)
            {
                var value = (float)e.Animation.AnimatedValue;
                retryConnection.Alpha = value;
            };
        }

        #region Glide
        /// <summary>
        /// Loads the model's Avatar into the circle view with Glide, showing the shared placeholder
        /// until it arrives; the options cache in memory and on disk and turn off animation and
        /// transformation.
        /// </summary>
        public static void SetUserPicture(Refractored.Controls._BaseCircleImageView iv, ImageGetAsyncBaseModel model)
        {
            try
            {
                // Only the first call builds the options, so a change here applies to every avatar
                // loaded after it.
                if (userPicOptions == null)
                {
                    userPicOptions = new RequestOptions();
                    userPicOptions.SkipMemoryCache(false);
                    userPicOptions.DiskCacheStrategy_T(DiskCacheStrategy.All);
                    userPicOptions.DontAnimate_T();
                    userPicOptions.DontTransform_T();
                }
                Glide.With(iv.Context)
                    .Load(model.Avatar)
                    .Placeholder(userPicPlaceholder)
                    .Apply(userPicOptions)
                    .Into(iv);
            }
            catch
            {
                // If setting up the Glide request throws, the default profile image is set
                // directly instead.
                iv.SetImageResource(Resource.Drawable.defaultUserProfile);
            }
        }

        /// <summary>
        /// Gets a bitmap of the file through Glide and returns its bytes, or null on any failure.
        /// </summary>
        internal static async Task<byte[]> GetThumbnailByteArray(Context context, string file)
        {
            // Submit().Get() blocks until Glide has the bitmap, so the work runs on a pool thread
            // rather than the caller's thread.
            var stream = await Task.Run<byte[]>(() =>
            {
                try
                {
                    RequestOptions options = new RequestOptions();
                    options.SkipMemoryCache(!options.IsMemoryCacheable);
                    options.DiskCacheStrategy_T(DiskCacheStrategy.All);
                    options.DontAnimate_T();
                    options.DontTransform_T();
                    // Override asks Glide to decode the image at 10 by 10 pixels.
                    options.Override(10, 10);
                    Android.Graphics.Bitmap bmp = Glide.With(context).AsBitmap().Load(file).Apply(options).Submit().Get() as Android.Graphics.Bitmap;
                    return bmp.ToByteArray();
                }
                catch { return null; }
            });
            return stream;
        }
        #endregion
        #endregion

        /// <summary>
        /// The first call computes the size with GetSize; later calls return the cached width.
        /// </summary>
        public static int getScreenWidth(Activity activity)
        {
            if (size == null)
                size = GetSize(activity);

            return size.X;
        }

        /// <summary>
        /// Computes the usable screen size and stores it in the shared size field as well as
        /// returning it.
        /// </summary>
        static Android.Graphics.Point GetSize(Activity activity)
        {
            // From API level 30 the window metrics are used: window bounds minus the
            // navigation-bar insets, counted whether the bars are shown or not. Bounds of
            // 1080×2400 with a 126-pixel bottom bar give 1080×2274.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 30)
            {
                var windowMetrics = activity.WindowManager.CurrentWindowMetrics;
                var insets = windowMetrics.WindowInsets;
                var mask = Android.Views.WindowInsets.Type.NavigationBars();
                // A mask of zero or less falls back to the display-cutout insets.
                if (mask <= 0)
                    mask = Android.Views.WindowInsets.Type.DisplayCutout();
                var i = insets.GetInsetsIgnoringVisibility(mask);
                var x = i.Right + i.Left;
                var y = i.Top + i.Bottom;
                var b = windowMetrics.Bounds;
                size = new Android.Graphics.Point();
                size.X = b.Width() - x;
                size.Y = b.Height() - y;
            }
            else
            {
                // Before API level 30 the default display's real size is taken, which includes the
                // system bars.
                var display = activity.WindowManager.DefaultDisplay;
                size = new Android.Graphics.Point();
                display.GetRealSize(size);
            }

            return size;
        }

        /// <summary>
        /// With nothing cached, the height comes from Display.GetSize rather than GetSize, and that
        /// Point is cached, so a later getScreenWidth returns its width too; whichever getter runs
        /// first sets the size for both.
        /// </summary>
        public static int getScreenHeight(Activity activity)
        {
            if (size == null)
            {
                var display = activity.WindowManager.DefaultDisplay;
                size = new Android.Graphics.Point();
                display.GetSize(size);
            }

            return size.Y;
        }

        /// <summary>
        /// One line per dictionary value, in the dictionary's enumeration order; each line takes
        /// its title from its own first score, so no value list may be empty.
        /// </summary>
        public static List<ILineDataSet> SetChartDataFromDetailScore(Dictionary<string, List<Models.ClassScore.DetailScore>> detailScores)
        {
            var dataSets = new List<ILineDataSet>(detailScores.Count + 1);

            var index = 0;

            foreach (var key in detailScores.Values)
            {
                // The counter is raised before use, so colours start at colors[1]: three groups
                // get colours 1, 2 and 3, where SetChartData starts at 0.
                index++;
                dataSets.Add(createChartSpot(key, index));
            }

            return dataSets;
        }

        /// <summary>
        /// Wraps the one line createChartSpot builds, coloured by color, in a list for the chart.
        /// </summary>
        public static List<ILineDataSet> setChartDataFromDetailScore(List<Models.ClassScore.DetailScore> detailScores, int color)
        {
            var dataSets = new List<ILineDataSet>(detailScores.Count + 1);

            dataSets.Add(createChartSpot(detailScores, color));

            return dataSets;
        }

        /// <summary>
        /// Decodes with Android's Base64 and builds a bitmap from the bytes; invalid base64 throws,
        /// and bytes that are not an image give a null bitmap.
        /// </summary>
        public static Bitmap decodeString64(string image)
        {
            byte[] imageAsBytes = Base64.Decode(image, Base64Flags.Default);
            return BitmapFactory.DecodeByteArray(imageAsBytes, 0, imageAsBytes.Length);
        }

        /// <summary>
        /// Null or empty input and strings that are not valid base64 give null instead of throwing.
        /// </summary>
        public static byte[] DecodeString64ToByte(string image)
        {
            if (string.IsNullOrEmpty(image)) return null;

            try
            {
                byte[] imageAsBytes = System.Convert.FromBase64String(image);
                return imageAsBytes;
            }
            catch { return null; }
        }
        /// <summary>
        /// True only if the app object does not flag itself as in the background and a running
        /// process has the package's name. The context must be an Activity, as its Application is
        /// read through it.
        /// </summary>
        public static bool CheckIsAppRuning(Context context)
        {
            BrimevelApp brimevelApp = (BrimevelApp) (context as Activity).Application;
            if (brimevelApp == null || brimevelApp.IsInBackground)
                return false;

            // A null process list counts as not running.
            ActivityManager activityManager = (ActivityManager)context.GetSystemService(Android.Content.Context.ActivityService);
            IList<ActivityManager.RunningAppProcessInfo> procInfos = activityManager.RunningAppProcesses;
            if (procInfos != null)
            {
                string strpackagename = context.PackageName;
                foreach (ActivityManager.RunningAppProcessInfo prach in procInfos)
                {
                    if (prach.ProcessName.Equals(strpackagename))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shows msg as a snackbar on the activity's content view, or as a styled toast when
        /// forceToast is set or the snackbar throws.
        /// </summary>
        public static void ToastShow(Context context, string msg, bool toastLong = true, bool forceToast = false)
        {
            // Non-activity contexts and finishing activities get no message.
            if (!(context is Activity)) return;
            if ((context as Activity).IsFinishing) return;

            // A null or empty message is replaced by the generic error string.
            if (string.IsNullOrEmpty(msg))
                msg = context.GetString(Resource.String.ErrorMessage);

            try
            {
                (context as Activity).RunOnUiThread(() =>
                {
                    // useToast carries the outcome of the snackbar step to the toast step, so a
                    // snackbar failure falls through to a toast.
                    bool useToast = false;
                    try
                    {
                        if (forceToast)
                            useToast = true;
                        else
                            Snackbar.Make((context as Activity).FindViewById(Android.Resource.Id.Content), msg, toastLong ? Snackbar.LengthLong : Snackbar.LengthShort).Show();
                    }
                    catch (System.Exception e)
                    {
                        useToast = true;
                        ErrorManager.AddLog(e);
                    }

                    try
                    {
                        if (useToast)
                        {
                            var length = toastLong ? ToastLength.Long : ToastLength.Short;
                            var toast = Toast.MakeText(context, msg, length);
                            // When the toast has no View, restyling is skipped and the plain toast
                            // shows.
                            if (toast.View != null)
                            {
                                toast.View.SetBackgroundResource(Resource.Drawable.toastBackground);
                                // Treats the toast's first child as its text, to set the font, a
                                // size of 14 and side padding.
                                var text = (toast.View as ViewGroup).GetChildAt(0) as TextView;
                                text.Typeface = FontSystem.Get_iran_sans(context);
                                text.TextSize = 14;
                                text.SetPadding(5, 0, 5, 0);
                            }
                            toast.Show();
                        }
                    }
                    catch (System.Exception e) { ErrorManager.AddLog(e); }
                });
            }
            catch { }
        }

        /// <summary>
        /// Resolves the string resource and shows it; this overload never forces a toast.
        /// </summary>
        public static void ToastShow(Context context, int msgResource, bool toastLong = true)
        {
            ToastShow(context, context.Resources.GetString(msgResource), toastLong);
        }

        /// <summary>
        /// Logs the user out and, when exit is true, finishes the activity and those below it with
        /// FinishAffinity.
        /// </summary>
        public static async Task ExitApp(Activity context, bool exit = true)
        {
            // The whole sequence runs on a pool thread, and the returned task completes when it
            // does.
            await Task.Run(async () =>
            {
                try
                {

                    using (var db = new Database.DB())
                    {
                        // Only the first academy marked IsLogin is logged out.
                        var academy = db.Table<Tbl_Academy>().Where(x => x.IsLogin).FirstOrDefault();

                        // With no logged-in academy there is nothing to tell the server: the token
                        // is cleared and the activities are finished at once.
                        if(academy == null){
                            PreferencesManager.ClearSessionToken();
                            if (exit) { context.FinishAffinity(); }
                            return ;
                        }
                        // The local flag is cleared and saved before the network call, so a failed
                        // request still leaves the user logged out on this device.
                        academy.IsLogin = false;
                        db.Update(academy);
                        string url;
                        string codedParentId = null;
                        // Parent apps use the parent routes with the coded parent id filled into
                        // the URL, others the plain routes; special apps take the private variant
                        // of either.
                        if (AppConstant.IsAppParent)
                        {
                            codedParentId = academy.Me;
                            if (SpecialApp.IsSpecial)
                            {
                                url = string.Format(AppConstant.LogoutPrivateForParent, codedParentId);
                            }
                            else
                            {
                                url = string.Format(AppConstant.LogoutForParent, codedParentId);
                            }
                        }
                        else if (SpecialApp.IsSpecial)
                        {
                            url = AppConstant.LogoutPrivate;
                        }
                        else
                        {
                            url = AppConstant.Logout;
                        }

                        string deviceId = MyFirebaseIIDService.GetDeviceID(context.ContentResolver);
                        string deviceInfo = MyFirebaseIIDService.GetDeviceInfo(context);
                        string fbpid = MyFirebaseIIDService.GetFirebaseProjectId();

                        // Identifies this device and its Firebase registration to the server;
                        // FirebaseToken is the static property below, sent as last stored.
                        Dictionary<string, string> dict = new Dictionary<string, string>()
                        {
                            {"DeviceId", deviceId },
                            {"FirebaseToken", FirebaseToken },
                            {"PlatformId", "4" },
                            {"DeviceInfo", deviceInfo },
                            {"FirebaseProjectId", fbpid }
                        };
                        // Parent apps also send the coded parent id in the body when it is not
                        // empty.
                        if (AppConstant.IsAppParent && !string.IsNullOrEmpty(codedParentId))
                        {
                            dict.Add("CodedParentId", codedParentId);
                        }
                        // On success the reply is read as the list of academies left for this
                        // device.
                        var result = await HttpClientHelper.RequestWebApiAsync(context, url, RequestTypes.PostDataByDictionary, null, dict, true, false);

                        if (result.Success)
                        {
                            try
                            {
                                // A null body, or a null or empty list, leaves the academy table
                                // as it is, with the logged-out row kept.
                                var availableAcademies = result.Content == null ? null :
                                    Newtonsoft.Json.JsonConvert.DeserializeObject<List<AcademyModel>>(result.Content);
                                if (availableAcademies != null && availableAcademies.Count != 0)
                                {
                                    try
                                    {
                                        // The table is replaced inside one transaction: every row
                                        // is deleted and the returned academies inserted, logged
                                        // out with blank passwords; if any step throws, the
                                        // rollback keeps the old rows.
                                        db.BeginTransaction();
                                        db.CreateTable<Tbl_Academy>();
                                        db.DeleteAll(db.Table<Tbl_Academy>().Table);
                                        var academies = new List<Database.Tbl_Academy>();
                                        foreach (var acdm in availableAcademies)
                                        {
                                            academies.Add(new Database.Tbl_Academy
                                            {
                                                AcademyId = acdm.AcademyId,
                                                AcademyName = acdm.AcademyName,
                                                AcademyLogo = acdm.AcademyLogo,
                                                BranchId = acdm.BranchId,
                                                IsLogin = false,
                                                Password = "",
                                                UserName = acdm.UserName,
                                                PortalUrl = acdm.PortalUrl
                                            });
                                        }
                                        db.InsertAll(academies);
                                        db.Commit();
                                    }
                                    catch
                                    {
                                        db.Rollback();
                                    }
                                }
                            }
                            catch (Java.Lang.Exception e) { ErrorManager.AddLog(e); }
                            catch (System.Exception e) { ErrorManager.AddLog(e); }
                        }
                    }
                }
                catch { }
                // Runs even if the database or network steps threw.
                PreferencesManager.ClearSessionToken();

                if (exit) { context.FinishAffinity(); }
            });
        }

        /// <summary>
        /// These overloads pass no buttons, so Alert.ShowAlert adds its single OK button; the two
        /// shorter ones use an empty title, and stringId is resolved through the context.
        /// </summary>
        public static IDisposable ShowAlert(Context context, string title, string txt, InteractiveAlertStyle alertType = InteractiveAlertStyle.Success, Action dismissAction = null)
        {
            return Alert.ShowAlert(context, title, txt, alertType, null, null, dismissAction);
        }

        public static IDisposable ShowAlert(Context context, string txt, InteractiveAlertStyle alertType = InteractiveAlertStyle.Success, Action dismissAction = null)
        {
            return Alert.ShowAlert(context, "", txt, alertType, null, null, dismissAction);
        }

        public static IDisposable ShowAlert(Context context, int stringId, InteractiveAlertStyle alertType = InteractiveAlertStyle.Success, Action dismissAction = null)
        {
            return Alert.ShowAlert(context, "", context.GetString(stringId), alertType, null, null, dismissAction);
        }

        /// <summary>
        /// Sent in the logout request body; only code in this assembly can set it.
        /// </summary>
        public static string FirebaseToken { get; internal set; }

        /// <summary>
        /// The directory service, where an app key finds its academies.
        /// </summary>
        public static string BaseAppsUrl => AppConstant.BASESERVER_PATH;

        public static void ShowToast(Context context, string msg)
        {
            ToastShow(context, msg);
        }

        /// <summary>
        /// Plain Json.NET deserialisation; invalid JSON throws.
        /// </summary>
        public static T ParseToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// The session's credential the portal knows the user by.
        /// </summary>
        public static string GetToken(Context context)
        {
            // Reads the token held by the app instance.
            return BrimevelApp.Instance.sessionToken;
        }

        /// <summary>
        /// The kinds of error alert: Ok has one OK button.
        /// </summary>
        public enum ErrType
        {
            Ok,
        }

        /// <summary>
        /// An error alert of the given kind; the method it came from is logged with it, and
        /// dismissAction runs when it closes.
        /// </summary>
        public static IDisposable ShowAlert(Context context, string txt, string methodName, ErrType errType, Action dismissAction = null)
        {
            // The text is logged as an exception under methodName before the error alert shows.
            ErrorManager.AddLog(new System.Exception(txt), methodName);
            return Alert.ShowAlert(context, "", txt, InteractiveAlertStyle.Error, null, null, dismissAction);
        }

        /// <summary>
        /// Runs a request while the progress bar shows. Offline, or when the server refuses it,
        /// the user is told and the progress bar goes; Data holds the reply's body.
        /// </summary>
        public static async Task<OperationResult<string>> MakeApiRequestAsync(Func<Task<HttpResponseMessage>> request, Activity activity, ProgressBar progressBar)
        {
            // This default result is what an offline call returns, with no data or message.
            var result = new OperationResult<string>();
            if (!IsOnline(activity))
            {
                progressBar.Visibility = ViewStates.Gone;
                ToastShow(activity, Resource.String.NotInternet);
                return result;
            }
            try
            {
                var response = await request();
                // The body is read for failures too, so Data holds the server's error text when
                // the status is not a success.
                result.Data = await response.Content.ReadAsStringAsync();
                result.Success = response.IsSuccessStatusCode;
                if (!result.Success)
                {
                    // The message joins the server-error string and the status code's name, ending
                    // for example in "-NotFound".
                    result.Message = activity.GetString(Resource.String.server_response_error) + "-" + response.StatusCode;
                }
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
                // A throw while sending or reading leaves Success false, so the generic connection
                // message is shown below.
                result.Message = activity.GetString(Resource.String.ProblemInConnecting);
            }
            // The progress bar is hidden only on failure; after a success it is left for the
            // caller.
            if (!result.Success)
            {
                progressBar.Visibility = ViewStates.Gone;
                Alert.ShowAlert(activity, "", result.Message, InteractiveAlertStyle.Error);
            }
            return result;
        }

        #region Alert
        public class Alert
        {

            /// <summary>
            /// Shows a non-cancellable loading alert titled with the Loading string and returns its
            /// handle, or null when the context is not a live AppCompat activity.
            /// </summary>
            public static IDisposable ProgressDialog(Context context)
            {
                if (!(context is AndroidAppCompatActivity)) return null;

                try
                {
                    // An exception from the IsDestroyed check is ignored and the alert still
                    // shows.
                    if ((context as AndroidAppCompatActivity).IsDestroyed) return null;
                }
                catch { }
                // The library is pointed at this activity on every call, before its singleton is
                // used.
                InteractiveAlerts.Init(() => context as AndroidAppCompatActivity);
                var defualtConfig = new InteractiveAlertConfig
                {
                    Message = "",
                    Title = context.GetString(Resource.String.Loading),
                    IsCancellable = false,
                    Style = InteractiveAlertStyle.Progress,
                    DismissAction = null,
                    Font = FontSystem.Get_iran_sans(context)
                };

                var singleton = InteractiveAlerts.Instance;
                return singleton.ShowAlert(defualtConfig);
            }

            /// <summary>
            /// An alert whose one button, functionalityText, runs action; the alert closes when
            /// action returns true.
            /// </summary>
            public static IDisposable ShowAlert(Context context, string title, string txt, InteractiveAlertStyle alertType, string functionalityText, Func<bool> action)
            {
                return ShowAlert(context, title, txt, alertType, new InteractiveActionButton { Title = functionalityText, Action = action });
            }

            /// <summary>
            /// An alert whose one button, okText, runs okAction and closes the alert.
            /// </summary>
            public static IDisposable ShowAlert(Context context, string title, string message, InteractiveAlertStyle alertType, string okText, Action okAction)
            {
                return ShowAlert(context, title, message, alertType, new InteractiveActionButton { Title = okText, Action = () => { okAction(); return true; } });
            }

            /// <summary>
            /// Builds the alert configuration and shows it through the library singleton; for a
            /// non-AppCompat context or a destroyed activity nothing shows and null is returned.
            /// </summary>
            public static IDisposable ShowAlert(Context context, string title, string txt, InteractiveAlertStyle alertType = InteractiveAlertStyle.Success, InteractiveActionButton confirmButton = null, InteractiveActionButton cancelButton = null, Action dismissAction = null, bool cancelable = false, bool editableText = false, bool selectableText = false)
            {
                if (!(context is AndroidAppCompatActivity)) return null;

                try
                {
                    if ((context as AndroidAppCompatActivity).IsDestroyed) return null;
                }
                catch { }

                InteractiveAlerts.Init(() => context as AndroidAppCompatActivity);
                // Setup a default interactive alert
                var defualtConfig = new InteractiveAlertConfig
                {
                    Message = txt,
                    Title = title,
                    IsCancellable = cancelable,
                    Style = alertType,
                    DismissAction = dismissAction,
                    Font = FontSystem.Get_iran_sans(context),
                    IsSelectableText = selectableText,
                    IsEditableText = editableText
                };
                // With no buttons given, one OK button is added whose action returns true.
                if (confirmButton == null && cancelButton == null)
                {
                    defualtConfig.OkButton = new InteractiveActionButton
                    {
                        Title = context.Resources.GetString(Resource.String.Okey),
                        Action = () => true
                    };
                }
                else
                {
                    // Either button may be given alone; a button not given is left unset.
                    if (confirmButton != null)
                        defualtConfig.OkButton = confirmButton;
                    if (cancelButton != null)
                        defualtConfig.CancelButton = cancelButton;
                }

                var singleton = InteractiveAlerts.Instance;
                return singleton.ShowAlert(defualtConfig);
            }
        }
        #endregion

        #region Animation
        public class Animation
        {
            /// <summary>
            /// Blinks the view count times: each round fades alpha from 1 to 0 and back to 1, each
            /// half lasting duration milliseconds, so the defaults give three rounds of 1024 ms; a
            /// count of 0 returns at once.
            /// </summary>
            internal static void HideShow(View view, int duration = 512, int count = 3)
            {
                if (count == 0) return;
                ValueAnimator colorAnimation = ValueAnimator.OfFloat(1, 0);
                colorAnimation.SetDuration(duration);
                colorAnimation.Update += delegate (object sender, ValueAnimator.AnimatorUpdateEventArgs e)
                {
                    try
                    {
                        var value = (float)e.Animation.AnimatedValue;
                        view.Alpha = value;
                    }
                    catch { count = 0; }
                };
                colorAnimation.Start();
                // Subscribed after Start, which still works because the end event fires only after
                // the animation has run.
                colorAnimation.AnimationEnd += delegate (object s, EventArgs args)
                {
                    ValueAnimator colorAnimation2 = ValueAnimator.OfFloat(0, 1);
                    colorAnimation2.SetDuration(duration);
                    colorAnimation2.Update += delegate (object sender, ValueAnimator.AnimatorUpdateEventArgs e)
                    {
                        try
                        {
                            var value = (float)e.Animation.AnimatedValue;
                            view.Alpha = value;
                        }
                        catch { count = 0; }
                    };
                    colorAnimation2.Start();
                    colorAnimation2.AnimationEnd += delegate (object q, EventArgs w)
                    {
                        // The next round starts as this one ends, with one fewer to go: 3, 2, 1,
                        // then 0 stops.
                        count--;
                        HideShow(view, duration, count);
                    };
                };
            }         
        }
        #endregion
        #region Upload

        /// <summary>
        /// Uploads the thumbnail bytes to a hidden .thumbnail folder beside path on the server and
        /// waits for it; errors are logged, not thrown.
        /// </summary>
        internal static void Upload(Context context, byte[] thumbnail, string path)
        {
            try
            {
                // For "docs/report.jpg" the server path becomes "docs/.thumbnail/report.jpg"; a
                // bare file name gives ".thumbnail/report.jpg".
                path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), ".thumbnail", System.IO.Path.GetFileName(path));

                var item = new Models.UploadFileApiModel
                {
                    ServerFilePath = path,
                    Progress = new UploadProgressEvents(),
                    LocalFileBinary = thumbnail
                };

                // Result blocks the calling thread until the upload task ends.
                var model = HttpClientHelper.UploadAsync(context, item, true).Result;
            }
            catch (System.Exception e) { ErrorManager.AddLog(e); }
        }
        #endregion

        #region Size
        /// <summary>
        /// Size of a local file as text; a missing file is reported as "0 bytes".
        /// </summary>
        internal static string GetFileSize(string localFile)
        {
            long len = 0;

            if (System.IO.File.Exists(localFile))
            {
                var file = new FileInfo(localFile);
                len = file.Length;
            }

            int order = 0;
            var length = (decimal)len;
            // Divides by 1024 while the quotient rounds to at least 1, so the next unit starts at
            // about half of it: 600 bytes gives 0.586 KB, shown as "0 KB". Math.Round on decimals
            // rounds ties to even, so exactly 512 bytes stays "512 bytes".
            while (Math.Round(length / 1024) >= 1)
            {
                length = length / 1024;
                order++;
            }

            // Units above KB get one decimal, while bytes and KB are cut to whole numbers: 1536
            // bytes shows "1 KB", and 3221225472 bytes shows "3.0 GB".
            if (order > 1)
                return String.Format("{0:n1} {1}", length, SizeSuffixes[order]);
            return String.Format("{0} {1}", (int)length, SizeSuffixes[order]);
        }

        /// <summary>
        /// Same formatting for a known byte count; a negative value such as -1 stays in bytes as
        /// "-1 bytes", and the largest long stops at EB, inside the suffix table.
        /// </summary>
        internal static string GetFileSize(long value)
        {
            int order = 0;
            var length = (decimal)value;
            while (Math.Round(length / 1024) >= 1)
            {
                length = length / 1024;
                order++;
            }

            if (order > 1)
                return String.Format("{0:n1} {1}", length, SizeSuffixes[order]);
            return String.Format("{0} {1}", (int)length, SizeSuffixes[order]);
        }
        #endregion
    }
}
