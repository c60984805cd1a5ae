using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom;

namespace BRIMEVEL.AndroidApp.Teacher.Widgets
{
    /// <summary>
    /// The chat screen's input bar under the conversation: the message box with its send, emoji,
    /// camera and attachment buttons, the attachment options, and the microphone that records a
    /// voice message. Touching the microphone starts a recording and lifting the finger sends it;
    /// sliding left cancels it and sliding up locks it, after which the send button sends it.
    /// </summary>
    public class AudioRecordView
    {
        public interface RecordingListener
        {
            void OnRecordingStarted();
            void OnRecordingLocked();
            void OnRecordingCompleted();
            void OnRecordingCanceled();
        }

        /// <summary>
        /// How far, in pixels, the finger slides from the microphone to cancel or to lock.
        /// </summary>
        const float slideDistance = 200;

        FrameLayout layoutContainer;
        LinearLayout layoutAttachmentOptions;
        EditText editTextMessage;
        ImageView imageViewSend, imageViewAudio, imageViewAttachment, imageViewCamera, imageViewEmoji;
        RecordingListener recordingListener;
        bool attachmentOptionAnimation = true;
        bool recording, locked;
        float startX, startY;

        /// <summary>
        /// Puts the input bar (layout record_view) into the screen's container.
        /// </summary>
        public void InitView(FrameLayout container)
        {
            var view = LayoutInflater.From(container.Context).Inflate(Resource.Layout.record_view, container, false);
            container.AddView(view);

            layoutContainer = view.FindViewById<FrameLayout>(Resource.Id.layoutContainer);
            layoutAttachmentOptions = view.FindViewById<LinearLayout>(Resource.Id.layoutAttachmentOptions);
            editTextMessage = view.FindViewById<EditText>(Resource.Id.editTextMessage);
            imageViewSend = view.FindViewById<ImageView>(Resource.Id.imageViewSend);
            imageViewAudio = view.FindViewById<ImageView>(Resource.Id.imageViewAudio);
            imageViewAttachment = view.FindViewById<ImageView>(Resource.Id.imageViewAttachment);
            imageViewCamera = view.FindViewById<ImageView>(Resource.Id.imageViewCamera);
            imageViewEmoji = view.FindViewById<ImageView>(Resource.Id.imageViewEmoji);

            imageViewAttachment.Click += (s, e) =>
            {
                if (layoutAttachmentOptions.Visibility == ViewStates.Visible)
                    HideAttachmentOptionView();
                else
                    ShowAttachmentOptionView();
            };
            editTextMessage.TextChanged += (s, e) => ShowSendOrAudio();
            imageViewAudio.SetOnTouchListener(new AudioTouchListener(this));
            // A locked recording is sent by the send button; the screen's own handler sends text.
            imageViewSend.Click += (s, e) =>
            {
                if (locked)
                    StopRecording(complete: true);
            };
            ShowSendOrAudio();
        }

        /// <summary>
        /// Puts the conversation's layout above the input bar and returns it.
        /// </summary>
        public View SetContainerView(int layoutResId)
        {
            var view = LayoutInflater.From(layoutContainer.Context).Inflate(layoutResId, layoutContainer, false);
            layoutContainer.AddView(view);
            return view;
        }

        public void SetRecordingListener(RecordingListener recordingListener)
        {
            this.recordingListener = recordingListener;
        }

        public EditText GetMessageView() => editTextMessage;
        public View GetSendView() => imageViewSend;
        public View GetEmojiView() => imageViewEmoji;
        public View GetCameraView() => imageViewCamera;

        /// <summary>
        /// One row (icon and title) per option; tapping one hides the options and hands it to the
        /// listener.
        /// </summary>
        public void SetAttachmentOptions(List<AttachmentOption> options, IAttachmentOptions listener)
        {
            layoutAttachmentOptions.RemoveAllViews();
            foreach (var option in options)
            {
                var row = LayoutInflater.From(layoutAttachmentOptions.Context).Inflate(Resource.Layout.layout_attachment_option, layoutAttachmentOptions, false);
                row.FindViewById<ImageView>(Resource.Id.imageViewOption).SetImageResource(option.GetResourceImage());
                row.FindViewById<WelnenexTextView>(Resource.Id.textViewOption).Text = option.GetTitle();
                row.Click += (s, e) =>
                {
                    HideAttachmentOptionView();
                    listener.OnAttachmentClick(option);
                };
                layoutAttachmentOptions.AddView(row);
            }
        }

        /// <summary>
        /// With the animation removed the options appear and go at once; otherwise they fade.
        /// </summary>
        public void RemoveAttachmentOptionAnimation(bool removeAnimation)
        {
            attachmentOptionAnimation = !removeAnimation;
        }

        public void ShowAttachmentOptionView()
        {
            layoutAttachmentOptions.Visibility = ViewStates.Visible;
            if (attachmentOptionAnimation)
            {
                layoutAttachmentOptions.Alpha = 0;
                layoutAttachmentOptions.Animate().Alpha(1).SetDuration(200);
            }
        }

        public void HideAttachmentOptionView()
        {
            layoutAttachmentOptions.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// The send button shows while there is text to send or a locked recording, the microphone
        /// otherwise.
        /// </summary>
        void ShowSendOrAudio()
        {
            bool send = locked || !string.IsNullOrWhiteSpace(editTextMessage.Text);
            imageViewSend.Visibility = send ? ViewStates.Visible : ViewStates.Gone;
            imageViewAudio.Visibility = send ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Follows the finger on the microphone: down starts, a slide cancels or locks, up sends.
        /// </summary>
        class AudioTouchListener : Java.Lang.Object, View.IOnTouchListener
        {
            readonly AudioRecordView view;

            public AudioTouchListener(AudioRecordView view)
            {
                this.view = view;
            }

            public bool OnTouch(View v, MotionEvent motion)
            {
                switch (motion.Action)
                {
                    case MotionEventActions.Down:
                        view.startX = motion.RawX;
                        view.startY = motion.RawY;
                        view.recording = true;
                        view.recordingListener?.OnRecordingStarted();
                        break;
                    case MotionEventActions.Move:
                        if (!view.recording || view.locked)
                            break;
                        if (view.startX - motion.RawX > slideDistance)
                            view.StopRecording(complete: false);
                        else if (view.startY - motion.RawY > slideDistance)
                        {
                            view.locked = true;
                            view.ShowSendOrAudio();
                            view.recordingListener?.OnRecordingLocked();
                        }
                        break;
                    case MotionEventActions.Up:
                        if (view.recording && !view.locked)
                            view.StopRecording(complete: true);
                        break;
                }
                return true;
            }
        }

        void StopRecording(bool complete)
        {
            recording = false;
            locked = false;
            ShowSendOrAudio();
            if (complete)
                recordingListener?.OnRecordingCompleted();
            else
                recordingListener?.OnRecordingCanceled();
        }
    }
}
