/*
 * Shows one practice entry, made of typed text, a single voice recording and a strip of attached
 * files, and either lets the student edit it or shows it read-only. The factory packs the model
 * and flags into the fragment arguments as JSON and flags; OnCreate unpacks them, and
 * OnViewCreated builds the views from that copy of the model. New files come from the camera, the
 * gallery or a system file chooser and all pass through AddOrUpdateFile, which keeps the Files
 * list and the tiles in llAttachFile in step. Files that exist only remotely get a download
 * button. GetFragmentResult turns the current state back into a model plus a list of local files
 * that still need uploading.
 */
using Android.Views;
using Android.Widget;
using Android.OS;

using System;
using Android.App;

using System.Collections.Generic;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Helpers;
using Android.Content;
using System.IO;
using BRIMEVEL.AndroidApp.Student.Screens;
using Android.Graphics;
using Android.SweetAlerts;
using AndroidX.Fragment.App;
using Google.Android.Material.FloatingActionButton;
using BRIMEVEL.AndroidApp.Student.Helpers.DB_Helper;
using System.Net;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Xamarin.Essentials;
using Welvozo.MatisseLib;
using System.Linq;
using Newtonsoft.Json;
using Uri = Android.Net.Uri;
using Toast = Android.Widget.Toast;
using AndroidX.Core.Content;
using Android.Provider;
using Android.Content.PM;
using Android.Runtime;
using Android.Database;
using Android.Animation;

namespace BRIMEVEL.AndroidApp.Student.Fragments
{

    /// <summary>
    /// Also acts as the touch listener for both practice text views, so that touching them can stop
    /// the outer scroll view from taking the gesture.
    /// </summary>
    public class FragmentPractice : AndroidX.Fragment.App.DialogFragment, View.IOnTouchListener
    {
        /// <summary>
        /// Every attachment shown in the strip, both the files loaded from the model and the ones
        /// added here, in the order their tiles were added.
        /// </summary>
        public List<FileModel> Files { get; set; } = new List<FileModel>();

        FragmentPracticeModel Model;
        BRIMEVEL_VoiceRecorder voiceRecorder;
        EditText txtPractice;
        bool ReadOnly;
        string Title;
        bool IsDialog;
        FloatingActionButton btnAttach;
        const int REQUEST_CODE_CHOOSE_FROM_FILEMANAGER = 103;
        LinearLayout llAttachFile;
        /// <summary>
        /// The attachment being replaced by the next picked file; null means a picked file is
        /// appended instead.
        /// </summary>
        FileModel editFile;
        /// <summary>
        /// Set to true by any add, replace or remove of an attachment, and passed on as
        /// FilesChanged by GetFragmentResult.
        /// </summary>
        public bool IsNew;
        Helpers.DB_Helper.Data dbData;
        /// <summary>
        /// Tile size, used for both width and height of every attachment tile.
        /// </summary>
        int viewGroupFilesHeight;

        MyCamera camera;
        MyGallery gallery;

        public event Action<long> OnFileChecked;
        /// <summary>
        /// Ids already sent through OnFileChecked, so each played file is reported at most once for
        /// this fragment instance.
        /// </summary>
        List<long> ReadedInvoked = new List<long>();

        /// <summary>
        /// The model travels as a JSON string in the arguments, so the fragment works on its own
        /// deserialized copy and never on the caller's object.
        /// </summary>
        public static FragmentPractice Instance(FragmentPracticeModel model, bool readOnly = false
        , string title = "", bool isDialog = false)
        {
            FragmentPractice ff = new FragmentPractice();
            var arg = new Bundle();
            var preData = JsonConvert.SerializeObject(model);
            arg.PutString("MODEL", preData);
            arg.PutString("TITLE", title);
            arg.PutBoolean("READONLY", readOnly);
            arg.PutBoolean("ISDIALOG", isDialog);
            ff.Arguments = arg;

            return ff;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            dbData = new Helpers.DB_Helper.Data();

            var args = Arguments;
            // Missing flags default to false, so a fragment built without this factory is editable
            // and not shown as a dialog.
            ReadOnly = args.GetBoolean("READONLY", false);

            Title = args.GetString("TITLE");
            var data = args.GetString("MODEL");
            IsDialog = args.GetBoolean("ISDIALOG", false);
            Model = JsonConvert.DeserializeObject<FragmentPracticeModel>(data);

            viewGroupFilesHeight = Extentions.ToDip(64, Context);

            // Camera and gallery are only built when editing; in read-only mode they stay null,
            // and every path that uses them (the attach button, the Edit action) is hidden or left
            // out.
            if (!ReadOnly)
            {
                camera = new MyCamera(Activity as BasePracticeActivity);
                camera.OnImageSelected += Camera_OnImageSelected;
                gallery = new MyGallery(Activity as BasePracticeActivity);
                // Camera and gallery share one handler, so a picked image takes the same
                // add-or-replace path as a camera shot.
                gallery.OnImageSelected += Camera_OnImageSelected;
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            llAttachFile = View.FindViewById<LinearLayout>(Resource.Id.llAttachFile);
            btnAttach = View.FindViewById<FloatingActionButton>(Resource.Id.btnAttach);
            btnAttach.Click += BtnAttach_Click;

            WelnenexTextView txtTitle = View.FindViewById<WelnenexTextView>(Resource.Id.txtTitle);
            // The title is appended after the layout's own text in txtTitle rather than replacing
            // it.
            txtTitle.Text = txtTitle.Text + " " + Title;

            Button btnMinMize = View.FindViewById<Button>(Resource.Id.btnMinMize);
            btnMinMize.Typeface = FontSystem.Get_iran_sans(this.Activity);

            txtPractice = View.FindViewById<EditText>(Resource.Id.txtPractice);
            WelnenexTextView txtPracticeReadOnly = View.FindViewById<WelnenexTextView>(Resource.Id.txtPracticeReadOnly);
            txtPracticeReadOnly.AutoShrink = false;

            // Both the editable and the read-only text views forward touches to OnTouch.
            txtPracticeReadOnly.SetOnTouchListener(this);
            txtPractice.SetOnTouchListener(this);

            // Read-only mode shows the text in a label, hiding the label and its parent when there
            // is no text, and hides the attach button.
            if (ReadOnly)
            {
                txtPractice.Visibility = ViewStates.Gone;

                if (string.IsNullOrEmpty(Model.PracticeText))
                {
                    txtPracticeReadOnly.Visibility = ViewStates.Gone;
                    (txtPracticeReadOnly.Parent as ViewGroup).Visibility = ViewStates.Gone;
                }
                else
                {
                    txtPracticeReadOnly.Visibility = ViewStates.Visible;
                    txtPracticeReadOnly.Text = Model.PracticeText;
                }

                var llAttachFiles = View.FindViewById(Resource.Id.llAttachFiles);
                // With no attachments the files area is hidden, and its height is also set to 0
                // once layout has run, through Post.
                if (!Model.Files.Any())
                {
                    llAttachFiles.Visibility = ViewStates.Gone;
                    llAttachFiles.Post(() =>
                    {
                        var Param = llAttachFiles.LayoutParameters;
                        Param.Height = 0;
                        llAttachFiles.LayoutParameters = Param;
                    });
                }

                btnAttach.Visibility = ViewStates.Gone;
            }
            else
            {
                txtPractice.Visibility = ViewStates.Visible;
                txtPracticeReadOnly.Visibility = ViewStates.Gone;
                txtPractice.Typeface = FontSystem.Get_iran_sans(Activity);
                txtPractice.Text = Model.PracticeText;
            }

            ImageView ivClock = View.FindViewById<ImageView>(Resource.Id.ivClock);
            WelnenexTextView txtRemain = View.FindViewById<WelnenexTextView>(Resource.Id.txtRemain);

            // Accepted has three states: null hides the clock and status, true shows the clock
            // icon with ReadyToDrink, false shows the hourglass with NotReadyToDrink.
            if (!Model.Accepted.HasValue)
            {
                ivClock.Visibility = ViewStates.Gone;
                txtRemain.Visibility = ViewStates.Gone;
            }
            else
            {
                ivClock.Visibility = ViewStates.Visible;
                txtRemain.Visibility = ViewStates.Visible;
                if (Model.Accepted.Value)
                {
                    ivClock.SetImageResource(Resource.Drawable.ic_clock);
                    txtRemain.Text = GetString(Resource.String.ReadyToDrink);
                }
                else
                {
                    ivClock.SetImageResource(Resource.Drawable.ic_hourglass);
                    txtRemain.Text = GetString(Resource.String.NotReadyToDrink);
                }
            }

            // The recorder is told whether the audio has a tip text so it can offer its
            // description button, whose click opens that text in an alert.
            bool hasDesc = !string.IsNullOrEmpty(Model.Audio?.TipAnswer);
            voiceRecorder = new BRIMEVEL_VoiceRecorder(Activity, hasDesc);
            voiceRecorder.OnBtnVoiceDescClicked += VoiceRecorder_OnBtnVoiceDescClicked;
            voiceRecorder.OnFilePlayed += VoiceRecorder_OnFilePlayed;
            var frameVoice = View.FindViewById<ViewGroup>(Resource.Id.frameVoice);
            voiceRecorder.InitView(frameVoice, Model.Audio);
            voiceRecorder.RequestPermissionEvent += OnRequestPermissionEvent;
            voiceRecorder.ReadOnly = ReadOnly;
            voiceRecorder.AudioDirectory = "Files/Practice";

            // Without a recorded audio file the voice frame is only collapsed in read-only mode,
            // so an editable entry still offers recording.
            if (string.IsNullOrEmpty(Model.Audio?.File))
            {
                if (ReadOnly)
                {
                    frameVoice.Visibility = ViewStates.Gone;
                    frameVoice.Post(() =>
                    {
                        var Param = frameVoice.LayoutParameters;
                        Param.Height = 0;
                        frameVoice.LayoutParameters = Param;
                    });
                }
            }
            else
            {
                voiceRecorder.SetAudio(Model.Audio.File);
            }

            // Saved attachments are stored under the app's external files folder, keyed by the
            // part of each remote path after "/Files/".
            var directory = Android.App.Application.Context.GetExternalFilesDir(string.Empty).Path + "/";
            // Existing attachments are added to the strip 110 ms after the view is set up, not at
            // once.
            llAttachFile.PostDelayed(() =>
            {
                foreach (var file in Model.Files)
                {
                    // The part of File after "/Files/" is resolved under the local folder, so a
                    // File ending in "/Files/Practice/a.png" maps to "<folder>/Practice/a.png";
                    // entries whose path leaves the folder are skipped and get no tile.
                    string fileLocalPath = ResolveLocalPath(directory, file.File.Substring(file.File.IndexOf("/Files/") + 7));
                    if (fileLocalPath == null)
                    {
                        continue;
                    }

                    // LocalFile comes from dbData.GetValue, given the remote File, the same 1 that
                    // SetValue uses after a download, and the resolved path.
                    file.LocalFile = dbData.GetValue(file.File, 1, fileLocalPath);

                    // The folder is created in advance so a later download can write LocalFile
                    // there.
                    FileManager.CreateDirectory(System.IO.Path.GetDirectoryName(file.LocalFile));

                    AddOldFile(file);
                }
            }, 110);


            // When embedded rather than shown as a dialog, the minimize button and title are
            // hidden, and a read-only entry without audio also hides the recorder.
            if (!IsDialog)
            {
                btnMinMize.Visibility = ViewStates.Gone;
                txtTitle.Visibility = ViewStates.Gone;

                if (ReadOnly)
                {
                    if (string.IsNullOrEmpty(Model.Audio?.File))
                    {
                        voiceRecorder.Hidden = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the absolute path of relativePath under directory, or null when that path is not
        /// strictly inside it.
        /// </summary>
        private static string ResolveLocalPath(string directory, string relativePath)
        {
            var root = System.IO.Path.GetFullPath(directory);
            // The trailing separator keeps the StartsWith check exact: with root "/data/files/", a
            // result of "/data/files2/x" does not match, though it would against "/data/files".
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                root += System.IO.Path.DirectorySeparatorChar;
            }

            var fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, relativePath));
            // "../x" resolving above root fails StartsWith, and an empty relative path resolves to
            // root itself and fails the length test; both give null.
            if (!fullPath.StartsWith(root, StringComparison.Ordinal) || fullPath.Length == root.Length)
            {
                return null;
            }

            return fullPath;
        }

        private void VoiceRecorder_OnBtnVoiceDescClicked(object sender, EventArgs e)
        {
            // The sender is the recorder's description icon; its tag holds the audio FileModel,
            // and clearing its animation stops its blinking once the text has been seen.
            var icon = sender as ImageView;
            icon.ClearAnimation();
            var model = (icon.Tag as JavaModelForTag).CSharpObject as FileModel;
            ShowTeacherDescription(model.TipAnswer);
        }

        private void BtnAttach_Click(object sender, EventArgs e)
        {
            // Clearing editFile makes the next picked file a new attachment and not a replacement.
            editFile = null;
            ShowFileSelectorDialog();
        }

        private void ShowFileSelectorDialog()
        {
            var dialog = new MyBottomSheetDialog(Activity);
            List<MyBottomSheetActionButton> actionButtons = new List<MyBottomSheetActionButton>(){
                new MyBottomSheetActionButton(){
                    Title=GetString(Resource.String.FileManager),
                    IconResourceID=Resource.Drawable.ic_folder_open_12dp
                    ,Action=()=>{
                        ShowFileManager();
                        return true;
                    }
                }
                ,new MyBottomSheetActionButton(){
                    Title=GetString(Resource.String.Camera),
                    IconResourceID=Android.Resource.Drawable.IcMenuCamera
                    ,Action=()=>{
                        ShowCamera();
                        return true;
                    }
                }
                ,new MyBottomSheetActionButton(){
                    Title=GetString(Resource.String.Gallery),
                    IconResourceID=Android.Resource.Drawable.IcMenuGallery
                    ,Action=()=>{
                        // Not null-guarded: this sheet only opens through the attach button or the
                        // Edit action, and neither is available in read-only mode, where gallery
                        // is null.
                        gallery.ShowGallery();
                        return true;
                    }
                }
            };
            dialog.Show(GetString(Resource.String.Attachment), actionButtons);
        }

        private void ShowCamera()
        {
            camera.ShowCamera();
        }

        /// <summary>
        /// Opens the system chooser for any openable file type. The request is started on the
        /// activity, so its result arrives there and must be passed to OnActivityResult.
        /// </summary>
        bool ShowFileManager()
        {
            Intent intent = new Intent(Intent.ActionGetContent);
            intent.SetType("*/*");
            intent.AddCategory(Intent.CategoryOpenable);

            try
            {
                Activity.StartActivityForResult(Intent.CreateChooser(intent, "Select a File"), REQUEST_CODE_CHOOSE_FROM_FILEMANAGER);
            }
            catch (ActivityNotFoundException)
            {
                // Returns false when no app can take the intent.
                Toast.MakeText(Activity, "Please install a File Manager.", ToastLength.Short).Show();
                return false;
            }
            return true;
        }
        private void VoiceRecorder_OnFilePlayed(FileModel obj)
        {
            // Files with Id 0 are never reported, and a file that has already been reported is
            // ignored.
            if (obj == null || obj.Id == 0) return;
            if (ReadedInvoked.Contains(obj.Id)) return;

            OnFileChecked?.Invoke(obj.Id);
            ReadedInvoked.Add(obj.Id);
        }

        /// <summary>
        /// Not an override: the host activity must call this with the results it receives. A
        /// Canceled result is dropped before data is read.
        /// </summary>
        public void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            if (resultCode == Android.App.Result.Canceled) return;

            if (requestCode == REQUEST_CODE_CHOOSE_FROM_FILEMANAGER)
            {
                string filePath = FileManager.GetFilePathFromActivityResultForUpload(Context, data.Data);
                AddOrUpdateFile(filePath);
            }
        }

        /// <summary>
        /// Single entry point for every picked file. It alerts and returns on an empty path or a
        /// file that does not exist, and otherwise either appends a tile or replaces the one chosen
        /// for editing.
        /// </summary>
        void AddOrUpdateFile(string fileUrl)
        {
            if (string.IsNullOrEmpty(fileUrl))
            {
                ShowAlert(Resource.String.msj_Invalid_File_Root);
                return;
            }
            if (!File.Exists(fileUrl))
            {
                ShowAlert(Resource.String.msj_Invalid_File_Root);
                return;
            }

            if (editFile == null)
            {
                AddFile(fileUrl);
            }
            else
            {
                UpdateFile(editFile, fileUrl);
                // Reset after one replacement, so the next pick is an add again.
                editFile = null;
            }
        }

        private void ShowAlert(int resourceString)
        {
            // The alert is posted to the main looper 59 ms later instead of being shown at once.
            new Handler(Android.OS.Looper.MainLooper).PostDelayed(() =>
            {
                Utils.ShowAlert(Activity, GetString(resourceString), InteractiveAlertStyle.Error);
            }, 59);
        }

        private void Camera_OnImageSelected(string img)
        {
            AddOrUpdateFile(img);
        }

        /// <summary>
        /// A new attachment has only a local path and no remote File, so GetFragmentResult queues
        /// it for upload. The current tick count serves as its Id, which RemoveFile and UpdateFile
        /// use to find its tile.
        /// </summary>
        void AddFile(string fileUrl)
        {
            var fModel = new FileModel() { LocalFile = fileUrl, Id = DateTime.Now.Ticks };
            Files.Add(fModel);

            // New attachments are a bare ImageView tile, unlike the inflated layout used for saved
            // ones; UpdateFile handles both shapes.
            var iv = new ImageView(Activity);
            iv.LayoutParameters = new ViewGroup.LayoutParams(viewGroupFilesHeight, viewGroupFilesHeight);
            iv.SetImageResource(GetIcon(fileUrl));
            iv.Tag = new JavaModelForTag
            {
                CSharpObject = fModel
            };
            iv.Click += Iv_Click;

            llAttachFile.AddView(iv);

            IsNew = true;
        }
        /// <summary>
        /// Adds a saved attachment to Files and the strip, with a blinking teacher-description
        /// badge when it has a tip text, and a download button when its local copy does not exist
        /// yet.
        /// </summary>
        void AddOldFile(FileModel file)
        {
            try
            {

                Files.Add(file);

                var v = Activity.LayoutInflater.Inflate(Resource.Layout.layout_file_item, null);
                var ivMain = v.FindViewById<ImageView>(Resource.Id.ivMain);
                var ivTeacherDesc = v.FindViewById<ImageView>(Resource.Id.ivTeacherDesc);
                var ivDownload = v.FindViewById<ImageView>(Resource.Id.ivDowload);
                var progressIndeterminate = v.FindViewById<ProgressBar>(Resource.Id.progressIndeterminate);
                var valueProgress = v.FindViewById<ProgressBar>(Resource.Id.valueProgress);

                v.LayoutParameters = new ViewGroup.LayoutParams(viewGroupFilesHeight, viewGroupFilesHeight);
                ivMain.SetImageResource(GetIcon(file.File));
                // The same tag goes on the container, the main icon and the badge: Iv_Click reads
                // it from the icons, RemoveFile and UpdateFile match it on the container.
                v.Tag = ivTeacherDesc.Tag = ivMain.Tag = new JavaModelForTag
                {
                    CSharpObject = file
                };

                if (string.IsNullOrEmpty(file.TipAnswer))
                {
                    ivTeacherDesc.Visibility = ViewStates.Gone;
                }
                else
                {
                    ivTeacherDesc.Visibility = ViewStates.Visible;
                    // The badge fades from full to no opacity over 512 ms, then reverses,
                    // repeating without end.
                    var animation1 = new Android.Views.Animations.AlphaAnimation(1.0f, 0.0f);
                    animation1.Duration = 512;
                    animation1.RepeatCount = -1;
                    animation1.RepeatMode = Android.Views.Animations.RepeatMode.Reverse;
                    ivTeacherDesc.StartAnimation(animation1);
                }

                ivMain.Click += Iv_Click;
                ivTeacherDesc.Click += Iv_Click;
                // A local copy means the file is ready: the progress and download views are hidden
                // and the icon is fully opaque.
                if (File.Exists(file.LocalFile))
                {
                    progressIndeterminate.Visibility = ViewStates.Gone;
                    valueProgress.Visibility = ViewStates.Gone;
                    ivDownload.Visibility = ViewStates.Gone;
                    ivMain.Alpha = 1;
                }
                else
                {
                    // A missing local copy dims the icon to half opacity until a download
                    // completes.
                    progressIndeterminate.Alpha = 0;
                    valueProgress.Visibility = ViewStates.Gone;

                    ivDownload.Visibility = ViewStates.Visible;
                    // The download button's Tag is its state: null when idle, the running
                    // WebClient while downloading, so the same click either starts or cancels.
                    ivDownload.Tag = null;
                    ivDownload.Click += (s, e) =>
                    {
                        if (ivDownload.Tag == null)
                        {
                            valueProgress.Visibility = ViewStates.Visible;
                            ivDownload.Visibility = ViewStates.Visible;
                            // While downloading, the button shows the cancel image and the value
                            // bar is visible.
                            ivDownload.SetImageResource(Resource.Drawable.Close_3);

                            WebClient webClient = new WebClient();
                            webClient.DownloadProgressChanged += (c, h) =>
                            {
                                // Percentage of bytes received, e.g. 512 of 2048 bytes gives 25.
                                int pValue = (int)(((double)h.BytesReceived / (double)h.TotalBytesToReceive) * 100);
                                valueProgress.Progress = pValue;
                            };
                            webClient.DownloadFileCompleted += (q, t) =>
                            {
                                valueProgress.Visibility = ViewStates.Gone;
                                ivDownload.Visibility = ViewStates.Visible;
                                ivDownload.SetImageResource(Resource.Drawable.DownloadApp);

                                // On cancel or error the button returns to the download image and
                                // the icon stays dimmed, so the user can try again.
                                if (t.Cancelled || t.Error != null)
                                {
                                    return;
                                }

                                ivMain.Alpha = 1;
                                ivDownload.Visibility = ViewStates.Gone;
                                ivDownload.Tag = null;
                                // Only a finished download is recorded through dbData, mapping the
                                // remote File to its LocalFile.
                                dbData.SetValue(file.File, file.LocalFile, 1);
                            };

                            // The file is written straight to LocalFile, whose folder
                            // OnViewCreated created.
                            webClient.DownloadFileAsync(new System.Uri(file.File), file.LocalFile);
                            // The client is stored after the download starts, so a second click
                            // finds it to cancel.
                            ivDownload.Tag = new JavaModelForTag()
                            {
                                CSharpObject = webClient
                            };
                        }
                        else
                        {
                            var webClient = (ivDownload.Tag as JavaModelForTag).CSharpObject as WebClient;
                            // Cancelling raises DownloadFileCompleted with Cancelled set, which
                            // also restores the download image.
                            webClient.CancelAsync();

                            ivDownload.Tag = null;
                            valueProgress.Visibility = ViewStates.Gone;
                            ivDownload.Visibility = ViewStates.Visible;
                            ivDownload.SetImageResource(Resource.Drawable.DownloadApp);
                        }
                    };

                    ivMain.Alpha = 0.5f;
                }

                if (v.Parent != null)
                {
                    (v.Parent as ViewGroup).RemoveView(v);
                }

                llAttachFile.AddView(v);
            }
            catch { }
        }

        /// <summary>
        /// Finds the tile whose tagged Id matches, removes the model from Files at once, and fades
        /// the tile out over 500 ms before taking it out of the strip. Nothing changes when no tile
        /// matches.
        /// </summary>
        void RemoveFile(FileModel file)
        {
            for (int i = 0; i < llAttachFile.ChildCount; i++)
            {
                var v = llAttachFile.GetChildAt(i);
                if (v.Tag is JavaModelForTag javaObj && (javaObj.CSharpObject as FileModel).Id == file.Id)
                {
                    Files.Remove(file);

                    var animator = ValueAnimator.OfFloat(1, 0);
                    animator.SetDuration(500);
                    animator.Update += (s, e) =>
                    {
                        v.Alpha = (float)((float)e.Animation.AnimatedValue);
                    };
                    animator.AnimationEnd += (s, e) =>
                    {
                        llAttachFile.RemoveView((v));
                    };
                    animator.Start();

                    IsNew = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Points the matching attachment at the new local file and clears its remote File, so
        /// GetFragmentResult queues it for upload again. The tile fades out over 250 ms, gets the
        /// new type icon, and fades back in over 250 ms.
        /// </summary>
        void UpdateFile(FileModel editFile, string fileUrl)
        {
            for (int i = 0; i < llAttachFile.ChildCount; i++)
            {
                var v = llAttachFile.GetChildAt(i);
                if (v.Tag is JavaModelForTag javaObj && (javaObj.CSharpObject as FileModel).Id == editFile.Id)
                {
                    Files[Files.IndexOf(editFile)].LocalFile = fileUrl;
                    Files[Files.IndexOf(editFile)].File = null;

                    var animator = ValueAnimator.OfFloat(1, 0);
                    animator.SetDuration(250);
                    animator.Update += (s, e) =>
                    {
                        v.Alpha = (float)((float)e.Animation.AnimatedValue);
                    };
                    animator.Start();
                    animator.AnimationEnd += (s, e) =>
                    {
                        // A tile from AddFile is itself the ImageView; one from AddOldFile is a
                        // layout whose ivMain holds the icon.
                        if (v is ImageView)
                        {
                            (v as ImageView).SetImageResource(GetIcon(fileUrl));
                        }
                        else
                        {
                            (v as ViewGroup).FindViewById<ImageView>(Resource.Id.ivMain).SetImageResource(GetIcon(fileUrl));
                        }

                        var animator2 = ValueAnimator.OfFloat(0, 1);
                        animator2.SetDuration(250);
                        animator2.Update += (c, h) =>
                        {
                            v.Alpha = (float)((float)h.Animation.AnimatedValue);
                        };
                        animator2.Start();
                    };
                    IsNew = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Chooses the tile icon from the type FileManager reports for the name, falling back to a
        /// generic file icon.
        /// </summary>
        int GetIcon(string fileUrl)
        {
            switch (FileManager.GetFileTypeByName(fileUrl))
            {
                case FileManager.FileTypes.Image: return Resource.Drawable.ic_image;
                case FileManager.FileTypes.Video: return Resource.Drawable.ic_video;
                case FileManager.FileTypes.Pdf: return Resource.Drawable.ic_pdf;
                case FileManager.FileTypes.Audio: return Resource.Drawable.ic_sound;
                case FileManager.FileTypes.Word: return Resource.Drawable.ic_word;
                case FileManager.FileTypes.PowerPoint: return Resource.Drawable.ic_power_point;
                default: return Resource.Drawable.ic_file;
            }
        }

        /// <summary>
        /// Handles clicks on attachment icons and teacher badges; sender is always an ImageView
        /// whose tag holds the FileModel.
        /// </summary>
        private void Iv_Click(object sender, EventArgs e)
        {
            var iv = sender as ImageView;

            var model = (iv.Tag as JavaModelForTag).CSharpObject as FileModel;

            // In read-only mode a file with no tip text opens directly, without the action sheet.
            if (ReadOnly && string.IsNullOrEmpty(model.TipAnswer))
            {
                OpenFile(model.LocalFile);
                return;
            }

            var dialog = new MyBottomSheetDialog(Activity);

            List<MyBottomSheetActionButton> actionButtons = new List<MyBottomSheetActionButton>();

            if (!string.IsNullOrEmpty(model.TipAnswer))
            {
                actionButtons.Add(
                    new MyBottomSheetActionButton()
                    {
                        Title = GetString(Resource.String.TeacherDescription),
                        IconResourceID = Android.Resource.Drawable.IcDialogInfo,
                        Action = () =>
                        {
                            // Clearing the animation on the clicked view stops the badge blinking
                            // when the sheet was opened from the badge.
                            iv.ClearAnimation();
                            ShowTeacherDescription(model.TipAnswer);
                            return true;
                        }
                    });
            }

            actionButtons.Add(new MyBottomSheetActionButton()
            {
                Title = GetString(Resource.String.OpenWith),
                IconResourceID = Android.Resource.Drawable.IcDialogInfo,
                Action = () =>
                {
                    OpenFile(model.LocalFile);
                    return true;
                }
            });

            // Edit and Delete are offered only when the entry is editable.
            if (!ReadOnly)
            {
                actionButtons.Add(new MyBottomSheetActionButton()
                {
                    Title = GetString(Resource.String.Edit),
                    IconResourceID = Android.Resource.Drawable.IcMenuEdit,
                    Action = () =>
                    {
                        OnBottomSheetEditClicked(model);
                        return true;
                    }
                });

                actionButtons.Add(new MyBottomSheetActionButton()
                {
                    Title = GetString(Resource.String.Delete),
                    IconResourceID = Android.Resource.Drawable.IcMenuDelete,
                    Action = () =>
                    {
                        OnBottomSheetDeleteClicked(model);
                        return true;
                    }
                });
            }
            dialog.Show(GetString(Resource.String.Attachment), actionButtons);
        }

        private void ShowTeacherDescription(string teacherDesc)
        {
            BRIMEVEL.AndroidApp.Student.Helpers.Utils.Alert.ShowAlert(Activity, GetString(Resource.String.TeacherDescriptionTitle), teacherDesc, InteractiveAlertStyle.Confirm);
        }

        private void OnBottomSheetDeleteClicked(FileModel model)
        {
            RemoveFile(model);
        }

        /// <summary>
        /// editFile is set right after the sheet is shown; the pick arrives later through a
        /// callback, so it is already set when AddOrUpdateFile runs.
        /// </summary>
        private void OnBottomSheetEditClicked(FileModel model)
        {
            ShowFileSelectorDialog();
            this.editFile = model;
        }

        /// <summary>
        /// Opens the local copy in another app with a MIME type chosen from the file type, shared
        /// through the FileProvider whose authority is the package name plus ".provider" with read
        /// access granted. Nothing happens if the file does not exist yet.
        /// </summary>
        private void OpenFile(string localFile)
        {
            if (File.Exists(localFile))
            {
                Java.IO.File file = new Java.IO.File(localFile);
                Intent intent = new Intent(Intent.ActionView);

                string extention;
                var fileType = FileManager.GetFileTypeByName(localFile);
                switch (fileType)
                {
                    case FileManager.FileTypes.Image: extention = "image/*"; break;
                    case FileManager.FileTypes.Video: extention = "video/*"; break;
                    case FileManager.FileTypes.Pdf: extention = "application/pdf"; break;
                    case FileManager.FileTypes.PowerPoint: extention = "application/vnd.ms-powerpoint"; break;
                    case FileManager.FileTypes.Audio: extention = "audio/*"; break;
                    case FileManager.FileTypes.Word: extention = "application/msword"; break;
                    default: extention = "*/*"; break;
                }
                var uri = AndroidX.Core.Content.FileProvider.GetUriForFile(Activity, Android.App.Application.Context.PackageName + ".provider", file);
                intent.SetDataAndType(uri, extention);
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);

                try
                {
                    Activity.StartActivity(intent);
                }
                catch
                {
                    Utils.ShowAlert(Context, GetString(Resource.String.UnableToOpenFile), InteractiveAlertStyle.Error);
                }
            }
        }

        /// <summary>
        /// Builds the result from the current views and replaces listUpload with the local files
        /// still to upload. Call it after the view exists, since it reads txtPractice.
        /// </summary>
        public FragmentPracticeModel GetFragmentResult(ref List<FragmentDialogUpload.UploadFileModel> listUpload)
        {
            listUpload = new List<FragmentDialogUpload.UploadFileModel>();

            Model.PracticeText = txtPractice.Text;

            // Audio is cleared first, so an entry with no recording path returns no audio.
            Model.Audio = null;
            if (!string.IsNullOrEmpty(voiceRecorder?.AudioFilePath))
            {
                var localPath = voiceRecorder.AudioFilePath;

                // The audio keeps its download URL; a new recording also gets its local path and
                // is queued under the key "voice".
                Model.Audio = new FileModel()
                {
                    File = voiceRecorder.DownloadUrl
                };

                if (voiceRecorder.IsNew)
                {
                    Model.Audio.LocalFile = localPath;
                    listUpload.Add(new FragmentDialogUpload.UploadFileModel()
                    {
                        Src = localPath,
                        Key = "voice"
                    });
                }
            }

            // Files is rebuilt: attachments without a remote File are queued under "file" and left
            // out of Model.Files, the rest are kept as they are.
            Model.Files = new List<FileModel>();

            foreach (var item in Files)
            {
                if (string.IsNullOrEmpty(item.File))
                {
                    listUpload.Add(new FragmentDialogUpload.UploadFileModel()
                    {
                        Src = item.LocalFile,
                        Key = "file"
                    });
                }
                else
                {
                    Model.Files.Add(item);
                }
            }

            Model.FilesChanged = IsNew;
            
            return Model;
        }

        /// <summary>
        /// Null-safe, so it can be called before the view is set up or after Destory.
        /// </summary>
        public void StopIfIsRecording()
        {
            voiceRecorder?.StopIfIsRecording();
        }

        /// <summary>
        /// Releases the recorder, camera and gallery; the null checks let it run in read-only mode,
        /// where camera and gallery were never built, and more than once.
        /// </summary>
        public void Destory()
        {
            voiceRecorder?.Dispose();
            voiceRecorder = null;
            camera?.Dispose();
            camera = null;
            gallery?.Dispose();
            gallery = null;
        }

        /// <summary>
        /// Answers the recorder's permission requests by blocking on the matching activity check:
        /// 413 camera, 410 read storage, 411 write storage, 412 record audio; any other code
        /// returns false.
        /// </summary>
        bool OnRequestPermissionEvent(int request)
        {
            var activity = Activity as BasePracticeActivity;
            if (request == 413)
            {
                return activity.GetCameraAccess().Result;
            }

            if (request == 410)
            {
                return activity.GetReadExternalStorageAccess().Result;
            }
            if (request == 411)
            {
                return activity.GetWriteExternalStorageAccess().Result;
            }
            if (request == 412)
            {
                return activity.GetRecordAudioAccess().Result;
            }

            return false;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_practice, container, false);
        }

        /// <summary>
        /// Stops SCROLLVIEW1 from intercepting the gesture so the touched text view keeps it;
        /// returning false lets the view still handle the event itself.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            var scrollView = View.FindViewById<ViewGroup>(Resource.Id.SCROLLVIEW1);
            scrollView.RequestDisallowInterceptTouchEvent(true);
            return false;
        }
    }
}
