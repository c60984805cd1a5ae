/*
 * Builds the chat room's input bar inside a given frame and switches it between typing, recording
 * and choosing an attachment. InitView must run first, because it inflates the bar, stores every
 * view and wires the handlers that the other public methods rely on. The bar only changes what is
 * visible and reports to a RecordingListener and an IAttachmentOptions; it records nothing itself.
 * The nested adapter lists the attachment options and passes a tapped one back through the bar.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Widgets;

namespace BRIMEVEL.AndroidApp.Student.Screens.ChatRoom
{
    /// <summary>
    /// The chat room's input bar around the room's own view: the message box with the send
    /// button (shown while there is text) or the voice button (shown while there is none), the
    /// emoji and camera buttons, and the attachment button that shows the attachment options.
    /// The voice button starts a recording and, pressed again, completes it; the cancel button
    /// drops it. The listener hears of each.
    /// </summary>
    public class AudioRecordView
    {
        /// <summary>
        /// Each call comes after the bar has already changed its own views; when no listener is
        /// set, the call is skipped.
        /// </summary>
        public interface RecordingListener
        {
            void OnRecordingStarted();
            void OnRecordingCompleted();
            void OnRecordingCanceled();
        }

        View view;
        FrameLayout layoutContainer;
        EditText editTextMessage;
        ImageView imageViewSend, imageViewAudio, imageViewCancel, imageViewEmoji, imageViewCamera, imageViewAttachment;
        WelnenexTextView textViewRecording;
        RecyclerView recyclerViewAttachmentOptions;
        RecordingListener recordingListener;
        /// <summary>
        /// True from the voice-button press that starts a recording until the next press or a
        /// cancel; it decides what the voice and cancel buttons do.
        /// </summary>
        bool recording;
        /// <summary>
        /// Read on every show. It is true by default, so the options fade in until
        /// RemoveAttachmentOptionAnimation(false) is called.
        /// </summary>
        bool animateAttachmentOptions = true;

        public void InitView(FrameLayout parent)
        {
            // The bar is inflated with attachToRoot false and then added, so the parent supplies
            // its layout parameters and the view is added only once.
            view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.record_view, parent, false);
            parent.AddView(view);

            layoutContainer = view.FindViewById<FrameLayout>(Resource.Id.layoutContainer);
            editTextMessage = view.FindViewById<EditText>(Resource.Id.editTextMessage);
            imageViewSend = view.FindViewById<ImageView>(Resource.Id.imageViewSend);
            imageViewAudio = view.FindViewById<ImageView>(Resource.Id.imageViewAudio);
            imageViewCancel = view.FindViewById<ImageView>(Resource.Id.imageViewCancel);
            imageViewEmoji = view.FindViewById<ImageView>(Resource.Id.imageViewEmoji);
            imageViewCamera = view.FindViewById<ImageView>(Resource.Id.imageViewCamera);
            imageViewAttachment = view.FindViewById<ImageView>(Resource.Id.imageViewAttachment);
            textViewRecording = view.FindViewById<WelnenexTextView>(Resource.Id.textViewRecording);
            recyclerViewAttachmentOptions = view.FindViewById<RecyclerView>(Resource.Id.recyclerViewAttachmentOptions);
            recyclerViewAttachmentOptions.SetLayoutManager(new LinearLayoutManager(parent.Context, LinearLayoutManager.Horizontal, false));

            // The bar starts in the typing state: the options, the cancel button and the recording
            // label are hidden, and the send or voice button is chosen from the current text.
            recyclerViewAttachmentOptions.Visibility = ViewStates.Gone;
            imageViewCancel.Visibility = ViewStates.Gone;
            textViewRecording.Visibility = ViewStates.Gone;
            ShowSendOrAudio();

            // The choice is made again on every edit, so the send button appears with the first
            // non-blank character and the voice button returns when the box is cleared.
            editTextMessage.TextChanged += (s, e) => ShowSendOrAudio();
            imageViewAttachment.Click += (s, e) =>
            {
                if (recyclerViewAttachmentOptions.Visibility == ViewStates.Visible)
                    HideAttachmentOptionView();
                else
                    ShowAttachmentOptionView();
            };
            // One button toggles recording. Starting a recording hides the attachment options and
            // the message box and shows the recording label and the cancel button. Any text typed
            // so far stays in the hidden box.
            imageViewAudio.Click += (s, e) =>
            {
                if (recording)
                {
                    StopRecordingView();
                    recordingListener?.OnRecordingCompleted();
                }
                else
                {
                    HideAttachmentOptionView();
                    recording = true;
                    textViewRecording.Visibility = ViewStates.Visible;
                    imageViewCancel.Visibility = ViewStates.Visible;
                    editTextMessage.Visibility = ViewStates.Gone;
                    recordingListener?.OnRecordingStarted();
                }
            };
            imageViewCancel.Click += (s, e) =>
            {
                if (!recording)
                    return;
                StopRecordingView();
                recordingListener?.OnRecordingCanceled();
            };
        }

        /// <summary>
        /// Used both when a recording completes and when it is cancelled. It restores the message
        /// box but leaves the send and voice buttons as they were.
        /// </summary>
        void StopRecordingView()
        {
            recording = false;
            textViewRecording.Visibility = ViewStates.Gone;
            imageViewCancel.Visibility = ViewStates.Gone;
            editTextMessage.Visibility = ViewStates.Visible;
        }

        void ShowSendOrAudio()
        {
            // Blank text counts as no text: three spaces trim to empty and keep the voice button
            // showing, and a null Text is treated the same way.
            bool hasText = !string.IsNullOrEmpty(editTextMessage.Text?.Trim());
            imageViewSend.Visibility = hasText ? ViewStates.Visible : ViewStates.Gone;
            imageViewAudio.Visibility = hasText ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Puts the room's own layout inside the bar's container and returns it.
        /// </summary>
        public View SetContainerView(int layoutResourceId)
        {
            // The room's layout is inflated against the container to get its layout parameters,
            // then added. The caller uses the returned view to find that layout's own children.
            var container = LayoutInflater.From(layoutContainer.Context).Inflate(layoutResourceId, layoutContainer, false);
            layoutContainer.AddView(container);
            return container;
        }

        public void SetRecordingListener(RecordingListener listener)
        {
            recordingListener = listener;
        }

        public void SetAttachmentOptions(List<AttachmentOption> options, IAttachmentOptions listener)
        {
            // Each call makes a new adapter that replaces any earlier one, so calling again swaps
            // the whole list of options.
            recyclerViewAttachmentOptions.SetAdapter(new AttachmentOptionsAdapter(this, options, listener));
        }

        /// <summary>
        /// With false the attachment options show and hide at once instead of fading.
        /// </summary>
        public void RemoveAttachmentOptionAnimation(bool animate)
        {
            animateAttachmentOptions = animate;
        }

        void ShowAttachmentOptionView()
        {
            recyclerViewAttachmentOptions.Visibility = ViewStates.Visible;
            if (animateAttachmentOptions)
            {
                // Alpha is reset to 0 before every fade so the 200 ms animation always starts from
                // transparent, even when hiding cut an earlier fade short.
                recyclerViewAttachmentOptions.Alpha = 0;
                recyclerViewAttachmentOptions.Animate().Alpha(1).SetDuration(200).Start();
            }
        }

        /// <summary>
        /// Public because the adapter closes the options after a tap. Hiding always happens at
        /// once.
        /// </summary>
        public void HideAttachmentOptionView()
        {
            recyclerViewAttachmentOptions.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// These accessors hand out the bar's views so the room can read the typed text and handle
        /// the send, emoji and camera buttons.
        /// </summary>
        public EditText GetMessageView() => editTextMessage;
        public View GetSendView() => imageViewSend;
        public View GetEmojiView() => imageViewEmoji;
        public View GetCameraView() => imageViewCamera;

        /// <summary>
        /// One attachment option a row: its icon above its title; a tap closes the options and
        /// goes to the listener.
        /// </summary>
        class AttachmentOptionsAdapter : RecyclerView.Adapter
        {
            readonly AudioRecordView recordView;
            readonly List<AttachmentOption> options;
            readonly IAttachmentOptions listener;

            public AttachmentOptionsAdapter(AudioRecordView recordView, List<AttachmentOption> options, IAttachmentOptions listener)
            {
                this.recordView = recordView;
                this.options = options;
                this.listener = listener;
            }

            public override int ItemCount => options.Count;

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                // Each row is built in code with the icon as child 0 and the title as child 1, the
                // order OnBindViewHolder relies on.
                var layout = new LinearLayout(parent.Context) { Orientation = Orientation.Vertical };
                layout.AddView(new ImageView(parent.Context));
                layout.AddView(new WelnenexTextView(parent.Context));
                var holder = new OptionViewHolder(layout);
                // The handler is attached once per holder and reads the position from Tag when
                // tapped, so a recycled row reports the option it shows now.
                layout.Click += (s, e) =>
                {
                    var option = options[(int)layout.Tag];
                    recordView.HideAttachmentOptionView();
                    listener?.OnAttachmentClick(option);
                };
                return holder;
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var layout = (LinearLayout)holder.ItemView;
                var option = options[position];
                ((ImageView)layout.GetChildAt(0)).SetImageResource(option.GetResourceImage());
                ((TextView)layout.GetChildAt(1)).Text = option.GetTitle();
                // Stores the bound position that the click handler reads back.
                layout.Tag = position;
            }

            class OptionViewHolder : RecyclerView.ViewHolder
            {
                public OptionViewHolder(View itemView) : base(itemView)
                {
                }
            }
        }
    }

    /// <summary>
    /// Hears which attachment option the user chose in the chat room's input bar.
    /// </summary>
    public interface IAttachmentOptions
    {
        void OnAttachmentClick(AttachmentOption attachmentOption);
    }
}
