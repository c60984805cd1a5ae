/*
 * Shows one practice entry in a dialog, either read-only or editable: its text, a private note, a
 * voice recording and a row of attachment tiles. The model arrives as JSON in the arguments, and
 * the static PracticeActivity host supplies the activity, the permission requests and the activity
 * results. In edit mode, new files come from the camera, the gallery or the system file picker,
 * and all of them pass through AddOrUpdateFile into Files and onto a tile. Files that already
 * exist on the server get a download button. GetFragmentResult and OnDismiss rebuild the model and
 * a list of local files still to upload, keyed "voice" or "file", which is the shape
 * FragmentDialogUpload.UploadFileModel takes. IsNew records whether attachments changed since the
 * last successful upload.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.SweetAlerts;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.FloatingActionButton;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Screens;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using Refractored.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

using static BRIMEVEL.AndroidApp.Teacher.Helpers.FileManager;
using Result = Android.App.Result;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    public class FragmentPractice : AndroidX.Fragment.App.DialogFragment, View.IOnTouchListener, IPermissionBinder
    {
        /// <summary>
        /// Ids already reported through OnFileChecked, so each played file is reported at most once
        /// for the life of this fragment.
        /// </summary>
        List<long> ReadedInvoked = new List<long>();
        public event Action<FragmentPracticeModel, List<FragmentDialogUpload.UploadFileModel>> OnFragmentClosed;

        /// <summary>
        /// Filled by OnDismiss and passed to OnFragmentClosed. GetFragmentResult fills its ref
        /// argument instead and leaves this field alone.
        /// </summary>
        List<FragmentDialogUpload.UploadFileModel> listUpload;

        public List<FileModel> Files { get; set; } = new List<FileModel>();
        FragmentPracticeModel Model;
        Widgets.BRIMEVEL_VoiceRecorder voiceRecorder;
        EditText txtPractice;
        FloatingActionButton btnAttach;
        const int REQUEST_CODE_CHOOSE_FROM_FILEMANAGER = 103;
        LinearLayout llAttachFile;
        FileModel editFile;
        Helpers.DB_Helper.Data dbData;
        /// <summary>
        /// Tile size in the attachment row. OnCreate sets both to Extentions.ToDip(64, Context).
        /// AddOldFile makes a tile one and a half times this height when a description button is
        /// shown.
        /// </summary>
        int viewGroupFilesHeight, viewGroupFilesWidth;
        public event Action<long> OnFileChecked;
        /// <summary>
        /// Write-only. Setting true clears IsNew on both this fragment and the voice recorder, so
        /// the next GetFragmentResult reports FilesChanged false and the recording is no longer
        /// queued. Setting false changes nothing.
        /// </summary>
        public bool IsSuccessUploaded
        {
            set
            {
                if (value)
                {
                    IsNew = voiceRecorder.IsNew = false;
                }
            }
        }

        /// <summary>
        /// The model is passed as JSON under "MODEL" and rebuilt in OnCreate. practiceActivity goes
        /// into a static field, so the latest call sets the host for every FragmentPractice
        /// instance.
        /// </summary>
        public static FragmentPractice Instance(FragmentPracticeModel model, IBasePractice practiceActivity)
        {
            var dialog = new FragmentPractice();

            var bundle = new Bundle();
            string json = JsonConvert.SerializeObject(model);
            bundle.PutString("MODEL", json);
            dialog.Arguments = bundle;
            PracticeActivity = practiceActivity;
            return dialog;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            dbData = new Helpers.DB_Helper.Data();

            var bundle = Arguments;
            var json = bundle.GetString("MODEL");
            Model = JsonConvert.DeserializeObject<FragmentPracticeModel>(json);

            // Width and height start equal, so a plain tile is square.
            viewGroupFilesWidth = viewGroupFilesHeight = Extentions.ToDip(64, Context);

            // Camera and gallery exist only in edit mode. In read-only mode the attach button is
            // hidden and Iv_Click opens files directly, so neither is used there. Permission
            // binding happens only when the host activity is a ClassHomeTabActivity; OnDismiss
            // undoes it.
            if (!Model.ReadOnly)
            {
                camera = new MyCamera(PracticeActivity.Activity);
                camera.OnImageSelected += Camera_OnImageSelected;

                gallery = new MyGallery(PracticeActivity.Activity);
                gallery.OnImageSelected += Camera_OnImageSelected;
                var a = PracticeActivity?.Activity as ClassHomeTabActivity;
                a?.BindPermissions(this);
            }
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_practice, container, false);
            return view;
        }
        /// <summary>
        /// Stops frameParent from taking over the gesture, so the text field and label can scroll
        /// inside it. Returning false lets the touched view still handle the event.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            View.FindViewById<ViewGroup>(Resource.Id.frameParent).RequestDisallowInterceptTouchEvent(true);
            return false;
        }
        private static IBasePractice PracticeActivity;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            llAttachFile = View.FindViewById<LinearLayout>(Resource.Id.llAttachFile);

            btnAttach = View.FindViewById<FloatingActionButton>(Resource.Id.btnAttach);
            btnAttach.Click += BtnAttach_Click;

            var txtHeader = View.FindViewById<WelnenexTextView>(Resource.Id.txtHeader);
            txtHeader.Text = txtHeader.Text + " " + Model.Title;

            var btnReturn = View.FindViewById<Button>(Resource.Id.btnReturn);
            btnReturn.Typeface = FontSystem.Get_iran_sans(PracticeActivity.Activity);

            txtPractice = View.FindViewById<EditText>(Resource.Id.txtPractice);

            var lblPractice = View.FindViewById<WelnenexTextView>(Resource.Id.lblPractice);
            lblPractice.SetOnTouchListener(this);
            txtPractice.SetOnTouchListener(this);
            if (Model.ReadOnly)
            {
                txtPractice.Visibility = ViewStates.Gone;
                lblPractice.Visibility = ViewStates.Visible;
                lblPractice.Text = Model.PracticeText;

                var llAttachFiles = View.FindViewById(Resource.Id.llAttachFiles);

                // With no attachments in read-only mode the attachment area is hidden. Its height
                // is then forced to 0 after layout, so it takes no space.
                if (!Model.Files.Any())
                {
                    llAttachFiles.Visibility = ViewStates.Gone;

                    llAttachFiles.Post(() =>
                    {
                        var lp = llAttachFiles.LayoutParameters;
                        lp.Height = 0;
                        llAttachFiles.LayoutParameters = lp;
                    });
                }

                btnAttach.Visibility = ViewStates.Gone;
            }
            else
            {
                txtPractice.Visibility = ViewStates.Visible;
                lblPractice.Visibility = ViewStates.Gone;

                txtPractice.Typeface = FontSystem.Get_iran_sans(PracticeActivity.Activity);
                txtPractice.Text = Model.PracticeText;

                btnAttach.Visibility = Model.AllowAttachFile ? ViewStates.Visible : ViewStates.Gone;
            }

            var lblPrivatePractice = View.FindViewById<WelnenexTextView>(Resource.Id.lblPrivatePractice);

            if (string.IsNullOrEmpty(Model.PrivatePractice))
            {
                ((lblPrivatePractice.Parent as ViewGroup)).Visibility = ViewStates.Gone;
            }
            else
            {
                ((lblPrivatePractice.Parent as ViewGroup)).Visibility = ViewStates.Visible;

                lblPrivatePractice.Text = Model.PrivatePractice;
            }
            // The recorder is built for every mode. ReadOnly and AudioDirectory are set after
            // InitView, and the description handler is attached only when AllowAddDesc is set.
            voiceRecorder = new Widgets.BRIMEVEL_VoiceRecorder(PracticeActivity.Activity, Model.AllowAddDesc);

            if (Model.AllowAddDesc)
            {
                voiceRecorder.OnBtnVoiceDescClicked += VoiceRecorder_OnBtnVoiceDescClicked;
            }

            voiceRecorder.OnFilePlayed += VoiceRecorder_OnFilePlayed;
            var frameVoice = View.FindViewById<ViewGroup>(Resource.Id.frameVoice);
            voiceRecorder.InitView(frameVoice, Model.Audio);
            voiceRecorder.RequestPermissionEvent += OnRequestPermissionEvent;
            voiceRecorder.ReadOnly = Model.ReadOnly;
            voiceRecorder.AudioDirectory = "Files/Practice";

            // A recording that has not been uploaded has only LocalFile. Copying it into File lets
            // the checks below and SetAudio treat local and server audio alike.
            if (string.IsNullOrEmpty(this.Model.Audio?.File))
            {
                if (!string.IsNullOrEmpty(this.Model.Audio?.LocalFile))
                {
                    this.Model.Audio.File = this.Model.Audio.LocalFile;
                }
            }

            // Without audio, the voice frame collapses to zero height only in read-only mode. In
            // edit mode it stays visible so a recording can be made.
            if (string.IsNullOrEmpty(this.Model.Audio?.File))
            {
                if (Model.ReadOnly)
                {
                    frameVoice.Visibility = ViewStates.Gone;
                    frameVoice.Post(() =>
                    {
                        var lp = frameVoice.LayoutParameters;
                        lp.Height = 0;
                        frameVoice.LayoutParameters = lp;
                    });
                }
            }
            else
            {
                voiceRecorder.SetAudio(Model.Audio.File);
            }

            var directory = Application.Context.GetExternalFilesDir(string.Empty).Path.ToString() + "/";


            // Existing attachments are added 110 ms later on llAttachFile's queue, after the view
            // has been attached. Each file without LocalFile gets a path under the app's external
            // files directory, built from its server path.
            llAttachFile.PostDelayed(() =>
            {
                foreach (var item in Model.Files)
                {
                    if (string.IsNullOrEmpty(item.LocalFile))
                    {
                        // The part of the server path after the first "/Files/" is kept. For
                        // example, "a/Files/Practice/x.jpg" has "/Files/" at index 1; adding 7
                        // gives 8, which keeps "Practice/x.jpg". dbData is then asked for a stored
                        // local path under the server path, with this computed name passed as the
                        // third argument.
                        string fileName = directory + item.File.Substring(item.File.IndexOf("/Files/") + 7);
                        item.LocalFile = dbData.GetValue(item.File, 1, fileName);
                    }

                    // The parent directory is created up front, so a later download into LocalFile
                    // has somewhere to write.
                    FileManager.CreateDirectory(System.IO.Path.GetDirectoryName(item.LocalFile));
                    AddOldFile(item);

                }
            }, 110);

            // Only when shown as a dialog does the return button dismiss it. Otherwise the header
            // and button are hidden, and an empty read-only recorder is hidden too.
            if (Model.ShowDialog)
            {
                btnReturn.Click += BtnReturn_Click;

            }
            else
            {
                btnReturn.Visibility = ViewStates.Gone;
                txtHeader.Visibility = ViewStates.Gone;

                if (Model.ReadOnly)
                {
                    if (string.IsNullOrEmpty(this.Model.Audio?.File))
                    {
                        voiceRecorder.Hidden = true;
                    }
                }
            }
        }

        private void BtnReturn_Click(object sender, EventArgs e)
        {
            this.Dismiss();
        }

        private void BtnAttach_Click(object sender, EventArgs e)
        {
            // In single-file mode the existing attachment becomes the edit target, so the next
            // pick replaces it instead of adding a second one. SingleOrDefault gives null for an
            // empty list, which means the pick is added as new, and it throws if the list holds
            // more than one file.
            if (!this.Model.AllowMultipleFiles)
            {
                editFile = Files.SingleOrDefault();
            }

            ShowFileSelectorDialog();
        }

        private void ShowFileSelectorDialog()
        {
            // Each action opens a different picker. The file manager result comes back through
            // OnActivityResultEvent, and camera and gallery call Camera_OnImageSelected. All three
            // end in AddOrUpdateFile.
            MyBottomSheetDialog bottomSheet = new MyBottomSheetDialog(PracticeActivity.Activity);


            var buttons = new List<MyBottomSheetActionButton>()
            {
                new MyBottomSheetActionButton {Title=GetString(Resource.String.file),IconResourceID =Resource.Drawable.ic_attach_pin,Action=()=>
                {
                    this.ShowFileManager();
                    return true;
                } },
                new MyBottomSheetActionButton {Title=GetString(Resource.String.camera),IconResourceID =Android.Resource.Drawable.IcMenuCamera,Action=()=>
                {
                    this.ShowCamera();
                    return true;
                } },
                new MyBottomSheetActionButton {Title=GetString(Resource.String.gallery),IconResourceID =Android.Resource.Drawable.IcMenuGallery,Action=()=>
                {
                    this.gallery.ShowGallery();
                    return true;

                } },
            };

            bottomSheet.Show(GetString(Resource.String.select_attachment_type), buttons);
        }
        MyCamera camera;
        MyGallery gallery;

        private void ShowCamera()
        {
            camera.ShowCamera();
        }



        /// <summary>
        /// Starts a chooser for any openable file under REQUEST_CODE_CHOOSE_FROM_FILEMANAGER. If no
        /// app can handle it, a toast is shown and false is returned.
        /// </summary>
        private bool ShowFileManager()
        {
            Intent intent = new Intent(Intent.ActionGetContent);
            intent.SetType("*/*");
            intent.AddCategory(Intent.CategoryOpenable);
            try
            {
                PracticeActivity.Activity.StartActivityForResult(Intent.CreateChooser(intent, "Select a File"), REQUEST_CODE_CHOOSE_FROM_FILEMANAGER);
            }
            catch (ActivityNotFoundException)
            {
                Toast.MakeText(PracticeActivity.Activity, "Please install a File Manager.", ToastLength.Short).Show();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Files with Id 0 have no server identity yet and are skipped. Every other Id raises
        /// OnFileChecked only once.
        /// </summary>
        private void VoiceRecorder_OnFilePlayed(FileModel obj)
        {
            if (obj == null || obj.Id == 0)
                return;

            if (ReadedInvoked.Contains(obj.Id))
                return;

            OnFileChecked?.Invoke(obj.Id);

            ReadedInvoked.Add(obj.Id);
        }
        /// <summary>
        /// A null, empty or missing path shows an alert and stops. Otherwise the change is posted
        /// to the main looper after 110 ms, so the views are touched on the UI thread. editFile is
        /// read at that moment and then cleared, so an edit applies to one pick only.
        /// </summary>
        private void AddOrUpdateFile(string fileUrl)
        {
            if (string.IsNullOrEmpty(fileUrl))
            {
                ShowAlert(Resource.String.file_not_exists);
                return;
            }

            if (!System.IO.File.Exists(fileUrl))
            {
                ShowAlert(Resource.String.file_not_exists);
                return;
            }

            new Android.OS.Handler(Android.OS.Looper.MainLooper).PostDelayed(() =>
            {
                if (editFile == null)
                    AddFile(fileUrl);
                else
                {
                    UpdateFile(editFile, fileUrl);
                    editFile = null;
                }
            }
            , 110);
        }

        /// <summary>
        /// The alert is posted to the main looper with a 59 ms delay, so it runs on the UI thread
        /// whichever thread called this.
        /// </summary>
        private void ShowAlert(int resourceString)
        {
            new Android.OS.Handler(Android.OS.Looper.MainLooper).PostDelayed(() =>
            {
                Utils.ShowAlert(PracticeActivity.Activity, PracticeActivity.Activity.GetString(resourceString), InteractiveAlertStyle.Error, null);
            }
            , 59);
        }

        private void Camera_OnImageSelected(string img)
        {
            AddOrUpdateFile(img);
        }



        /// <summary>
        /// Ids come from DateTime.Now.Ticks, which keeps them distinct from one another. File stays
        /// null, and that is what makes GetFragmentResult and OnDismiss queue the file for upload.
        /// The tile is a bare ImageView with no description or download controls.
        /// </summary>
        private void AddFile(string fileUrl)
        {
            var file = new FileModel
            {
                LocalFile = fileUrl,
                Id = System.DateTime.Now.Ticks
            };
            Files.Add(file);
            var iv = new ImageView(PracticeActivity.Activity);
            iv.LayoutParameters = new ViewGroup.LayoutParams(viewGroupFilesWidth, viewGroupFilesHeight);
            iv.SetImageResource(GetIcon(fileUrl));
            iv.Tag = new JavaModelForTag { CSharpObject = file };
            iv.Click += Iv_Click;
            llAttachFile.AddView(iv);

            IsNew = true;
        }
        public bool IsNew;
        /// <summary>
        /// Builds a full tile row for a file the model already had. The row and ivMain both carry
        /// the FileModel in their tags, and RemoveFile and UpdateFile find the tile through that
        /// tag.
        /// </summary>
        private void AddOldFile(FileModel file)
        {
            Files.Add(file);

            var ll = PracticeActivity.Activity.LayoutInflater.Inflate(Resource.Layout.rowattachfile, null);

            var ivMain = ll.FindViewById<ImageView>(Resource.Id.ivMain);
            var ivDesc = ll.FindViewById<ImageView>(Resource.Id.ivDesc);
            var ivDownload = ll.FindViewById<ImageView>(Resource.Id.ivDownload);
            var downloadProgress = ll.FindViewById<ProgressBar>(Resource.Id.downloadProgress);
            var valueProgress = ll.FindViewById<ProgressBar>(Resource.Id.valueProgress);
            int height = viewGroupFilesHeight;

            if (Model.AllowAddDesc)
            {
                ivDesc.Tag = new JavaModelForTag { CSharpObject = file };
                ivDesc.Visibility = ViewStates.Visible;
                ivDesc.Click += IvDesc_Click;

                var desc = !string.IsNullOrEmpty(file.TipAnswer);

                if (desc)
                {
                    ivDesc.SetImageResource(Resource.Drawable.ic_edit_desc);
                }
                else
                {
                    ivDesc.SetImageResource(Resource.Drawable.ic_add_desc);
                }

                // With descriptions the tile is 1.5 times taller. For example, a height of 128
                // becomes 128 + 64 = 192.
                height = viewGroupFilesHeight + (viewGroupFilesHeight / 2);
            }
            else
            {
                ivDesc.Visibility = ViewStates.Gone;
            }

            ll.LayoutParameters = new ViewGroup.LayoutParams(viewGroupFilesWidth, height);
            ivMain.SetImageResource(GetIcon(file.File ?? file.LocalFile));
            ll.Tag = ivMain.Tag = new JavaModelForTag { CSharpObject = file };
            ivMain.Click += Iv_Click;

            // A file that is present locally shows at full opacity with the download controls
            // hidden. Otherwise the icon is dimmed to 0.5 and a download button is shown.
            if (System.IO.File.Exists(file.LocalFile))
            {
                downloadProgress.Visibility = ViewStates.Gone;
                valueProgress.Visibility = ViewStates.Gone;
                ivDownload.Visibility = ViewStates.Gone;
                ivMain.Alpha = 1f;
            }
            else
            {
                downloadProgress.Alpha = 0;
                valueProgress.Visibility = ViewStates.Gone;
                ivDownload.Visibility = ViewStates.Visible;
                ivDownload.Tag = null;
                // ivDownload.Tag is the download state. While it is null the button starts a
                // download; while it holds the WebClient the button cancels that download.
                ivDownload.Click += (s, e) =>
                {
                    // With no server path there is nothing to fetch, so the tile is simply shown
                    // at full opacity.
                    if (string.IsNullOrEmpty(file.File))
                    {
                        ivDownload.Visibility = ViewStates.Gone;
                        ivDownload.Tag = null;
                        ivMain.Alpha = 1f;
                        return;
                    }

                    if (ivDownload.Tag == null)
                    {
                        valueProgress.Visibility = ViewStates.Visible;
                        ivDownload.Visibility = ViewStates.Visible;
                        ivDownload.SetImageResource(Resource.Drawable.ic_cancel);
                        var client = new WebClient();
                        client.DownloadProgressChanged += (h, i) =>
                        {
                            // The value is a percentage of the reported total; for example, 250 of
                            // 1000 bytes gives 25.
                            int progressPercentage = (int)((double)i.BytesReceived / i.TotalBytesToReceive * 100);
                            valueProgress.Progress = progressPercentage;
                        };

                        // The download icon comes back after every finish. Only a download that
                        // was neither cancelled nor failed hides the button, restores full opacity
                        // and saves the server-to-local path pair through dbData, keyed as in the
                        // lookup in OnViewCreated.
                        client.DownloadFileCompleted += (q, t) =>
                        {
                            valueProgress.Visibility = ViewStates.Gone;
                            ivDownload.Visibility = ViewStates.Visible;
                            ivDownload.SetImageResource(Resource.Drawable.ic_download);
                            if (t.Cancelled || t.Error != null)
                                return;

                            ivMain.Alpha = 1f;
                            ivDownload.Visibility = ViewStates.Gone;
                            ivDownload.Tag = null;
                            dbData.SetValue(file.File, file.LocalFile, 1);
                        };

                        client.DownloadFileAsync(new System.Uri(file.File), file.LocalFile);

                        ivDownload.Tag = new JavaModelForTag { CSharpObject = client };
                    }
                    else
                    {
                        var client = (ivDownload.Tag as JavaModelForTag).CSharpObject as WebClient;
                        client.CancelAsync();
                        ivDownload.Tag = null;
                        valueProgress.Visibility = ViewStates.Gone;
                        ivDownload.Visibility = ViewStates.Visible;
                        ivDownload.SetImageResource(Resource.Drawable.ic_download);
                    }
                };

                ivMain.Alpha = 0.5f;
            }

            // AddView throws if the view already has a parent, so any old parent is detached
            // first.
            if (ll.Parent != null)
                ((ViewGroup)ll.Parent).RemoveView(ll);
            llAttachFile.AddView(ll);
        }

        /// <summary>
        /// The sender must be an ImageView whose tag holds a JavaModelForTag wrapping a FileModel,
        /// because AddDescForFile reads it that way.
        /// </summary>
        private void VoiceRecorder_OnBtnVoiceDescClicked(object sender, EventArgs e)
        {
            var ivDesc = sender as ImageView;

            AddDescForFile(ivDesc);
        }

        private void IvDesc_Click(object sender, EventArgs e)
        {
            var ivDesc = sender as ImageView;
            AddDescForFile(ivDesc);
        }

        /// <summary>
        /// Any earlier "STUDENTHOMEWORK" fragment is removed in the same transaction that shows the
        /// new one, so only one description editor is open. On OK the text goes into the file's
        /// TipAnswer and the icon switches between edit and add, depending on whether the text is
        /// empty.
        /// </summary>
        private void AddDescForFile(ImageView ivDesc)
        {
            var file = ((ivDesc.Tag as JavaModelForTag).CSharpObject as FileModel);

            var transaction = base.Activity.SupportFragmentManager.BeginTransaction();

            var prev = base.Activity.SupportFragmentManager.FindFragmentByTag("STUDENTHOMEWORK");

            if (prev != null)
            {
                transaction.Remove(prev);
            }



            var fragmenthw = FragmentHomeWork.Instance(new FragmentHomeWork.FragmentHomeWorkModel
            {
                Title = Model.Title,
                EditTextValue = file.TipAnswer,
                Subtitle = GetString(Resource.String.write_attachment_desc)
            });
            fragmenthw.Show(transaction, "STUDENTHOMEWORK");

            fragmenthw.Ok_Click += (ss, ee) =>
            {
                file.TipAnswer = ee.Text;

                var desc = !string.IsNullOrEmpty(ee.Text);

                if (desc)
                {
                    ivDesc.SetImageResource(Resource.Drawable.ic_edit_desc);
                }
                else
                {
                    ivDesc.SetImageResource(Resource.Drawable.ic_add_desc);
                }
            };
        }

        /// <summary>
        /// Tiles are matched by FileModel Id, and children without a tag are skipped. The file
        /// leaves Files at once, but its view stays for the 500 ms fade and is removed only when
        /// the animation ends. IsNew marks the attachments as changed.
        /// </summary>
        private void RemoveFile(FileModel file)
        {
            for (int i = 0; i < llAttachFile.ChildCount; i++)
            {
                var v = llAttachFile.GetChildAt(i);

                var tag = v.Tag as JavaModelForTag;

                if (tag == null)
                    continue;

                if ((tag.CSharpObject as FileModel).Id == file.Id)
                {
                    Files.Remove(file);

                    var valueAnimator = Android.Animation.ValueAnimator.OfFloat(1f, 0f);
                    valueAnimator.SetDuration(500);
                    valueAnimator.Update += (s, e) =>
                    {
                        v.Alpha = (float)e.Animation.AnimatedValue;
                    };
                    valueAnimator.AnimationEnd += (s, e) =>
                    {
                        llAttachFile.RemoveView(v);
                    };
                    valueAnimator.Start();

                    IsNew = true;
                    break;
                }
            }
        }
        /// <summary>
        /// editFile must be the same instance that Files holds, because IndexOf looks it up by
        /// reference. Clearing File makes the replacement count as a new upload. The tile fades out
        /// over 250 ms, its icon is swapped, and it fades back in over 250 ms.
        /// </summary>
        private void UpdateFile(FileModel editFile, string fileUrl)
        {
            for (int i = 0; i < llAttachFile.ChildCount; i++)
            {
                var v = llAttachFile.GetChildAt(i);

                var tag = v.Tag as JavaModelForTag;

                if (tag == null)
                    continue;

                if ((tag.CSharpObject as FileModel).Id == editFile.Id)
                {
                    Files[Files.IndexOf(editFile)].LocalFile = fileUrl;
                    Files[Files.IndexOf(editFile)].File = null;
                    var valueAnimator = Android.Animation.ValueAnimator.OfFloat(1f, 0f);
                    valueAnimator.SetDuration(250);
                    valueAnimator.Update += (s, e) =>
                    {
                        v.Alpha = (float)e.Animation.AnimatedValue;
                    };
                    valueAnimator.Start();

                    valueAnimator.AnimationEnd += (s, e) =>
                    {
                        // A tile from AddFile is the ImageView itself, while one from AddOldFile
                        // is an inflated row whose icon is ivMain.
                        if (v is ImageView)
                        {
                            (v as ImageView).SetImageResource(GetIcon(fileUrl));
                        }
                        else
                        {
                            (v as ViewGroup).FindViewById<ImageView>(Resource.Id.ivMain).SetImageResource(GetIcon(fileUrl));
                        }
                        var fadeInAnimator = Android.Animation.ValueAnimator.OfFloat(0, 1f);
                        fadeInAnimator.SetDuration(250);
                        fadeInAnimator.Update += (h, args) =>
                        {
                            v.Alpha = (float)args.Animation.AnimatedValue;
                        };
                        fadeInAnimator.Start();
                    };


                    IsNew = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Unknown or unmatched types fall back to the generic file icon.
        /// </summary>
        private int GetIcon(string fileUrl)
        {
            switch (GetFileTypeByName(fileUrl))
            {
                case FileTypes.Image:
                    return Resource.Drawable.ic_photo;
                case FileTypes.Video:
                    return Resource.Drawable.ic_movie;
                case FileTypes.Pdf:
                    return Resource.Drawable.ic_pdf;
                case FileTypes.Audio:
                    return Resource.Drawable.ic_music;
                case FileTypes.Word:
                    return Resource.Drawable.ic_word;
                case FileTypes.PowerPoint:
                    return Resource.Drawable.ic_powerpoint;
                default:
                    return Resource.Drawable.ic_file;
            }
        }

        /// <summary>
        /// In read-only mode a tap opens the file at once. In edit mode a sheet offers open, edit
        /// and delete.
        /// </summary>
        private void Iv_Click(object sender, EventArgs e)
        {
            var m = ((sender as View).Tag as JavaModelForTag).CSharpObject as FileModel;

            if (Model.ReadOnly)
            {
                OpenFile(m.LocalFile);
                return;
            }

            MyBottomSheetDialog bottomSheet = new MyBottomSheetDialog(PracticeActivity.Activity);

            var items = new List<MyBottomSheetActionButton>();

            items.Add(new MyBottomSheetActionButton
            {
                Title = GetString(Resource.String.open),
                IconResourceID = Android.Resource.Drawable.IcMenuSend,
                Action = () =>
                {
                    OpenFile(m.LocalFile);
                    return true;
                }
            });

            if (!Model.ReadOnly)
            {
                items.Add(new MyBottomSheetActionButton
                {
                    Title = GetString(Resource.String.edit),
                    IconResourceID = Android.Resource.Drawable.IcMenuEdit,
                    Action = () =>
                    {
                        OnBottomSheetEditClicked(m);
                        return true;
                    }
                });
                items.Add(new MyBottomSheetActionButton
                {
                    Title = GetString(Resource.String.delete),
                    IconResourceID = Android.Resource.Drawable.IcMenuCloseClearCancel,
                    Action = () =>
                    {
                        
                        OnBottomSheetDeleteClicked(m);


                        return true;
                    }
                });
            }

            bottomSheet.Show(GetString(Resource.String.select_attachment_type), items);
        }

        private void OnBottomSheetDeleteClicked(FileModel model)
        {
            RemoveFile(model);
        }

        /// <summary>
        /// editFile is set right after the sheet is shown. The pick arrives later through
        /// AddOrUpdateFile, which reads editFile inside its posted callback.
        /// </summary>
        private void OnBottomSheetEditClicked(FileModel model)
        {
            ShowFileSelectorDialog();

            editFile = model;
        }

        private void OpenFile(string localFile)
        {
            if (System.IO.File.Exists(localFile))
            {
                var info = new Java.IO.File(localFile);



                Intent intent = new Intent(Intent.ActionView);

                string type;

                FileTypes appType = FileManager.GetFileTypeByName(localFile);

                switch (appType)
                {
                    case FileManager.FileTypes.Image:
                        type = "image/*";
                        break;
                    case FileManager.FileTypes.Video:
                        type = "video/*";
                        break;
                    case FileManager.FileTypes.Pdf:
                        type = "application/pdf";
                        break;
                    case FileManager.FileTypes.PowerPoint:
                        type = "application/vnd.ms-powerpoint";
                        break;
                    case FileManager.FileTypes.Audio:
                        type = "audio/*";
                        break;
                    case FileManager.FileTypes.Word:
                        type = "application/msword";
                        break;
                    default:
                        type = "*/*";
                        break;
                }

                var contentUri = AndroidX.Core.Content.FileProvider.GetUriForFile(PracticeActivity.Activity, Android.App.Application.Context.PackageName + ".provider", info);
                intent.SetDataAndType(contentUri, type);

                intent.AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission);

                try
                {
                    PracticeActivity.Activity.StartActivity(intent);
                }
                catch
                {
                    Utils.ShowAlert(Context, GetString(Resource.String.application_not_found), InteractiveAlertStyle.Error, null);
                }
            }
        }

        /// <summary>
        /// Rebuilds Model from the current state and replaces the ref list with a new one. Files
        /// without a server path go only into listUpload; files with one go only into Model.Files.
        /// For example, two old files and one new file give two entries in Model.Files and one
        /// "file" entry in listUpload. Audio is queued as "voice" only while the recorder's IsNew
        /// is set.
        /// </summary>
        public FragmentPracticeModel GetFragmentResult(ref List<FragmentDialogUpload.UploadFileModel> listUpload)
        {
            listUpload = new List<FragmentDialogUpload.UploadFileModel>();

            Model.PracticeText = txtPractice.Text;
            Model.Audio = null;
            if (!string.IsNullOrEmpty(voiceRecorder?.AudioFilePath))
            {
                var localFilePath = voiceRecorder.AudioFilePath;

                Model.Audio = new FileModel
                {
                    File = voiceRecorder.DownloadUrl
                };
                if (voiceRecorder.FileModel != null)
                {
                    Model.Audio.Id = voiceRecorder.FileModel.Id;
                    Model.Audio.TipAnswer = voiceRecorder.FileModel.TipAnswer;
                }
                if (voiceRecorder.IsNew)
                {
                    Model.Audio.LocalFile = localFilePath;
                    listUpload.Add(new FragmentDialogUpload.UploadFileModel { Src = localFilePath, Key = "voice" });
                }
            }

            Model.Files = new List<FileModel>();

            foreach (var item in Files)
            {
                if (string.IsNullOrEmpty(item.File))
                {
                    listUpload.Add(new FragmentDialogUpload.UploadFileModel { Src = item.LocalFile, Key = "file" });
                }
                else
                    Model.Files.Add(item);
            }
            // IsNew is set by AddFile, RemoveFile and UpdateFile, and cleared through
            // IsSuccessUploaded.
            Model.FilesChanged = IsNew;

            return Model;
        }

        public void StopIfIsRecording()
        {

        }
        /// <summary>
        /// Disposes the recorder, camera and gallery and clears the fields. The null checks make a
        /// second call harmless.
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
        /// Each request code is mapped to one host permission call, and the call blocks on its
        /// Result: 413 for camera, 410 for reading storage, 411 for writing storage and 412 for
        /// recording audio. Any other code returns false.
        /// </summary>
        private bool OnRequestPermissionEvent(int request)
        {
            if (request == 413)
            {
                return PracticeActivity.GetCameraAccess().Result;
            }

            if (request == 410)
            {
                return PracticeActivity.GetReadExternalStorageAccess().Result;
            }
            if (request == 411)
            {
                return PracticeActivity.GetWriteExternalStorageAccess().Result;
            }

            if (request == 412)
            {
                return PracticeActivity.GetRecordAudioAccess().Result;
            }

            return false;
        }
        public override void OnDismiss(IDialogInterface dialog)
        {
            // This assigns the field, which is the list passed to OnFragmentClosed below.
            listUpload = new List<FragmentDialogUpload.UploadFileModel>();
            Model.PracticeText = txtPractice.Text;
            Model.Files = new List<FileModel>();

            Model.Audio = null;
            if (!string.IsNullOrEmpty(voiceRecorder?.AudioFilePath))
            {
                var localFilePath = voiceRecorder.AudioFilePath;

                Model.Audio = new FileModel
                {
                    File = voiceRecorder.DownloadUrl
                };
                if (voiceRecorder.IsNew)
                {
                    Model.Audio.LocalFile = localFilePath;
                    listUpload.Add(new FragmentDialogUpload.UploadFileModel { Src = localFilePath, Key = "voice" });
                }
            }
            voiceRecorder?.Dispose();
            voiceRecorder = null;
            Model.Files = new List<FileModel>();
            foreach (var item in Files)
            {
                Model.Files.Add(item);
                bool needsUpload = false;
                if (string.IsNullOrEmpty(item.File))
                {
                    needsUpload = true;
                }
                if (!needsUpload && !item.File.StartsWith("http://") && !item.File.StartsWith("https://"))
                {
                    needsUpload = true;
                }
                if (needsUpload)
                {
                    listUpload.Add(new FragmentDialogUpload.UploadFileModel { Src = item.LocalFile, Key = "file" });
                }

            }

            // Listeners receive the model and upload list before permissions are unbound. Any
            // failure while unbinding is swallowed, so base.OnDismiss still runs.
            OnFragmentClosed?.Invoke(Model, listUpload);


            try
            {
                var a = PracticeActivity?.Activity as ClassHomeTabActivity;
                a?.UnbindPermissions(this);
            }
            catch
            {

            }
            base.OnDismiss(dialog);
        }

        public void OnRequestPermissionsResultEvent(int requestCode, string[] permissions, Permission[] grantResults)
        {

        }

        /// <summary>
        /// Only results that are not cancelled and carry the file-manager request code are handled.
        /// The returned URI is turned into a local path, and a null or missing path ends in the
        /// "file not exists" alert inside AddOrUpdateFile.
        /// </summary>
        public void OnActivityResultEvent(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (resultCode != Result.Canceled)
            {
                if (requestCode == REQUEST_CODE_CHOOSE_FROM_FILEMANAGER)
                {
                    var file = FileManager.GetFilePathFromActivityResultForUpload(Context, data.Data);

                    AddOrUpdateFile(file);
                }
            }
        }
    }
}
