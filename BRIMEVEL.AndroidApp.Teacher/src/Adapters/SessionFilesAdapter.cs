/*
 * Shows session file folders in a list. Each row is one of four kinds: locked, a teacher's file
 * item, an online-training item, or an ordinary session with three count circles. OnBindViewHolder
 * first picks the title, then the styling for the row's kind. The branches reset the shared icon,
 * circle and subtitle views because holders are recycled between kinds. The holder reads the
 * position back from the Tag to find the model for the row click and for taps on the count texts
 * and the subtitle. Row taps, and subtitle taps on teacher or online-training rows, raise OnClick
 * with the model and the allowOpenInDevice flag set at construction. The other taps show toasts.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Refractored.Controls;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class SessionFilesAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Every handler call passes the adapter-wide flag from the constructor, so it is the same
        /// for all rows.
        /// </summary>
        public delegate void OnClickHandler(SessionFileModel model, bool allowOpenInDevice);
        public event OnClickHandler OnClick;
        Context context;
        List<SessionFileModel> sessions;
        LayoutInflater inflater;
        bool allowOpenInDevice;

        public SessionFilesAdapter(Context context, List<SessionFileModel> sessions, bool allowOpenInDevice)
        {
            this.context = context;
            this.sessions = sessions;
            this.allowOpenInDevice = allowOpenInDevice;
            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.recycler_item_session_files, parent, false);
            SessionFilesViewHolder vh = new SessionFilesViewHolder(this, view);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as SessionFilesViewHolder;
            var model = sessions[position];

            // All four click handlers in the holder cast this Tag to int to find the model.
            vh.ItemView.Tag = position;

            // Title order: teacher item first, then online training, then session number. A model
            // flagged as both teacher and online training shows the teacher's full name. The
            // locked flag does not change the title.
            if (model.IsTeacherFileItem)
                vh.tvTitle.Text = model.Teacher.FullName;
            else if(model.IsOnlineTrainingFileItem)
                vh.tvTitle.Text = context.GetString(Resource.String.onlineTraining);
            else
                vh.tvTitle.Text = model.SessionNumberText;

            // The locked check comes first, so a locked item gets the lock styling whatever its
            // kind. The subtitle, count texts and count circles are cleared in this branch.
            if (model.IsLocked)
            {
                vh.ivIconBG.SetImageResource(Resource.Color.ColorPrimaryLightGray);
                vh.ivIconBG.SetBorderColorResource(Resource.Color.ColorGray);
                vh.ivIcon.SetImageResource(Resource.Drawable.icon_lock);
                vh.tvSubTitle.Text = string.Empty;
                vh.tvCountClass.Text = string.Empty;
                vh.tvCountTeacher.Text = string.Empty;
                vh.rl_subtitle.LayoutParameters.Width = ViewGroup.LayoutParams.WrapContent;
                vh.tvSubTitle.Gravity = GravityFlags.Start;
                vh.ci_count_teacher.SetImageBitmap(null);
                vh.ci_count_class.SetImageBitmap(null);
                vh.ci_subtitle.SetImageBitmap(null);
            }
            else if (model.IsTeacherFileItem)
            {
                // FilesCountText is shown as it is. Only the session branch builds texts from raw
                // counts.
                vh.tvSubTitle.Text = model.FilesCountText;
                vh.tvSubTitle.SetTextColor(Android.Graphics.Color.Black);
                vh.ivIconBG.SetImageResource(Resource.Color.ColorPrimaryBlue);
                vh.ivIcon.SetImageResource(Resource.Drawable.icon_folder_black);
                // WrapContent and Start gravity undo the fixed-width, centred subtitle that a
                // recycled session row may have left. Nulling the bitmaps hides that row's
                // coloured circles.
                vh.rl_subtitle.LayoutParameters.Width = ViewGroup.LayoutParams.WrapContent;
                vh.tvSubTitle.Gravity = GravityFlags.Start;
                vh.ci_count_teacher.SetImageBitmap(null);
                vh.ci_count_class.SetImageBitmap(null);
                vh.ci_subtitle.SetImageBitmap(null);
            }
            else if (model.IsOnlineTrainingFileItem)
            {
                vh.ivIconBG.SetImageResource(Resource.Color.ColorPrimaryGreen2);
                vh.ivIcon.SetImageResource(Resource.Drawable.icon_video_training);

                vh.tvSubTitle.Text = model.FilesCountText;
                vh.tvSubTitle.SetTextColor(Android.Graphics.Color.Black);
                vh.rl_subtitle.LayoutParameters.Width = ViewGroup.LayoutParams.WrapContent;
                vh.tvSubTitle.Gravity = GravityFlags.Start;
                vh.ci_count_teacher.SetImageBitmap(null);
                vh.ci_count_class.SetImageBitmap(null);
                vh.ci_subtitle.SetImageBitmap(null);
            }
            else
            {
                // Each count is turned into a string and passed through ToPersianNumberIfNeed
                // before display.
                vh.tvCountClass.Text = model.ClassFileCount.ToString().ToPersianNumberIfNeed();
                vh.tvCountTeacher.Text = model.TeacherFileCount.ToString().ToPersianNumberIfNeed();
                vh.tvSubTitle.Text = model.FilesCount.ToString().ToPersianNumberIfNeed();

                vh.tvCountClass.SetTextColor(Android.Graphics.Color.White);
                vh.tvCountTeacher.SetTextColor(Android.Graphics.Color.White);
                // White text is used because these counts sit on the coloured circles set below.
                // The teacher and online-training branches set the subtitle to black.
                vh.tvSubTitle.SetTextColor(Android.Graphics.Color.White);

                // This is the same value the title chain above already picks for this kind of row.
                vh.tvTitle.Text = model.SessionNumberText;
                vh.ivIconBG.SetImageResource(Resource.Color.ColorPrimaryGreen);
                vh.ivIcon.SetImageResource(Resource.Drawable.icon_folder_green);

                // Each count gets its own circle colour: teacher count blue, class count
                // ColorPrimaryGreen2, total ColorPrimaryGreen.
                vh.ci_count_teacher.SetImageResource(Resource.Color.ColorPrimaryBlue);
                vh.ci_count_class.SetImageResource(Resource.Color.ColorPrimaryGreen2);
                vh.ci_subtitle.SetImageResource(Resource.Color.ColorPrimaryGreen);

                // Converts 25 dp to pixels using the display density. For example, at density 3.0
                // the subtitle box is 75 px wide. With Center gravity, the total sits in the
                // middle of its circle.
                vh.rl_subtitle.LayoutParameters.Width = (int)(25 * context.Resources.DisplayMetrics.Density);
                vh.tvSubTitle.Gravity = GravityFlags.Center;
            }
        }

        public override int ItemCount { get { return sessions.Count; } }

        #region ViewHolder
        public class SessionFilesViewHolder : RecyclerView.ViewHolder
        {
            public WelnenexTextView tvTitle;
            public WelnenexTextView tvSubTitle;
            public _BaseCircleImageView ivIconBG;
            public ImageView ivIcon;
            public WelnenexTextView tvCountTeacher, tvCountClass;
            public _BaseCircleImageView ci_count_teacher, ci_count_class, ci_subtitle;
            public RelativeLayout rl_subtitle;
            /// <summary>
            /// Kept so the named click handlers can reach the adapter's sessions list, its OnClick
            /// event and its flag.
            /// </summary>
            SessionFilesAdapter Adapter;

            public SessionFilesViewHolder(SessionFilesAdapter adapter, View itemView) : base(itemView)
            {
                Adapter = adapter;

                tvTitle = itemView.FindViewById<WelnenexTextView>(2131297113);
                tvSubTitle = itemView.FindViewById<WelnenexTextView>(2131297059);
                ivIconBG = itemView.FindViewById<_BaseCircleImageView>(Resource.Id.ivIcon);
                ivIcon = itemView.FindViewById<ImageView>(Resource.Id.ivMessage);
                tvCountClass = itemView.FindViewById<WelnenexTextView>(Resource.Id.tv_count_class);
                tvCountTeacher = itemView.FindViewById<WelnenexTextView>(Resource.Id.tv_count_teacher);
                ci_count_class = itemView.FindViewById<_BaseCircleImageView>(Resource.Id.ci_count_class);
                ci_count_teacher = itemView.FindViewById<_BaseCircleImageView>(Resource.Id.ci_count_teacher);
                ci_subtitle = itemView.FindViewById<_BaseCircleImageView>(Resource.Id.ci_subtitle);
                rl_subtitle = itemView.FindViewById<RelativeLayout>(Resource.Id.rl_subtitle);

                // These handlers belong to the child views and are separate from the whole-row
                // click below.
                tvCountTeacher.Click += TvCountTeacher_Click;
                tvCountClass.Click += TvCountClass_Click;
                tvSubTitle.Click += TvSubTitle_Click;

                itemView.Click += (s, e) =>
                {
                    // base.ItemView is the view passed to the constructor, so this reads the Tag
                    // written by OnBindViewHolder.
                    int position = (int)base.ItemView.Tag;
                    adapter.OnClick?.Invoke(adapter.sessions[position], adapter.allowOpenInDevice);
                };
            }

            private void TvCountClass_Click(object sender, EventArgs e)
            {
                int position = (int)base.ItemView.Tag;
                var model = Adapter.sessions[position];
                // Shows the products label, a space, and the class file count. For example, a
                // count of 3 gives the label followed by " 3", after ToPersianNumberIfNeed.
                Utils.ToastShow(base.ItemView.Context,
                    base.ItemView.Context.GetString(Resource.String.products) + " " + model.ClassFileCount.ToString().ToPersianNumberIfNeed(),
                    true);
            }

            private void TvCountTeacher_Click(object sender, EventArgs e)
            {
                int position = (int)base.ItemView.Tag;
                var model = Adapter.sessions[position];
                // Same pattern as the class count, using the dadaSenario label and the teacher
                // file count.
                Utils.ToastShow(base.ItemView.Context,
                    base.ItemView.Context.GetString(Resource.String.dadaSenario) + " " + model.TeacherFileCount.ToString().ToPersianNumberIfNeed(),
                    true);
            }

            private void TvSubTitle_Click(object sender, EventArgs e)
            {
                int position = (int)base.ItemView.Tag;
                var model = Adapter.sessions[position];

                // On teacher and online-training rows, a subtitle tap acts like a row tap. On any
                // other row, including a locked session row, it shows FilesCountText as a toast.
                if (model.IsOnlineTrainingFileItem || model.IsTeacherFileItem)
                    Adapter.OnClick?.Invoke(model, Adapter.allowOpenInDevice);
                else
                    Utils.ToastShow(base.ItemView.Context, model.FilesCountText.ToPersianNumberIfNeed(), true);
            }
        }
        #endregion
    }
}
