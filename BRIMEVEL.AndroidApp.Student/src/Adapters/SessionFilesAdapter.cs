/*
 * Binds the session file list, where each model is one of several row kinds: a teacher's files,
 * online training files, term files, a locked entry, or an ordinary session with class and teacher
 * counts. Binding first picks the title by kind, then styles the icon, subtitle, counters and
 * their circles. Taps on the row, the subtitle and the two counters are wired once per holder and
 * find the current model through the position tag written at bind time. Row taps and some subtitle
 * taps go out through OnClick with the allowOpenInDevice flag; the others show toasts.
 */
using System;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Refractored.Controls;
using BRIMEVEL.AndroidApp.Student.Widgets;
using BRIMEVEL.AndroidApp.Student.Helpers;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class SessionFilesAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Receives the tapped model together with the adapter-wide allowOpenInDevice flag.
        /// </summary>
        public delegate void OnClickHandler(SessionFileModel model, bool allowOpenInDevice);

        public event OnClickHandler OnClick;

        Context context;
        List<SessionFileModel> sessions;
        LayoutInflater inflater;
        /// <summary>
        /// Fixed at construction and passed unchanged with every OnClick, whatever the row.
        /// </summary>
        bool allowOpenInDevice;

        public SessionFilesAdapter(Context context, List<SessionFileModel> sessions, bool allowOpenInDevice)
        {
            this.context = context;
            this.sessions = sessions;
            this.allowOpenInDevice = allowOpenInDevice;
            inflater = LayoutInflater.From(context);
        }

        public class SessionFilesViewHolder : RecyclerView.ViewHolder
        {
            public WelnenexTextView tvTitle, tvSubTitle;
            public _BaseCircleImageView ivIconBG;
            public ImageView ivIcon;

            public WelnenexTextView tvCountTeacher, tvCountClass;
            public _BaseCircleImageView ci_count_teacher, ci_count_class, ci_subtitle;
            public RelativeLayout rl_subtitle;
            SessionFilesAdapter Adapter;

            /// <summary>
            /// Handlers are attached once here and read ItemView.Tag only when fired, so a recycled
            /// holder acts on the row it currently shows.
            /// </summary>
            public SessionFilesViewHolder(SessionFilesAdapter adapter, View itemView) : base(itemView)
            {
                Adapter = adapter;

                tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.fragmentFiles_itemTitle);
                tvSubTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.fragmentFiles_itemSubTitle);
                ivIconBG = itemView.FindViewById<_BaseCircleImageView>(Resource.Id.fragmentFiles_itemIconBG);
                ivIcon = itemView.FindViewById<ImageView>(Resource.Id.fragmentFiles_itemIcon);

                tvCountClass = itemView.FindViewById<WelnenexTextView>(Resource.Id.fragmentFiles_itemCountClass);
                tvCountTeacher = itemView.FindViewById<WelnenexTextView>(Resource.Id.fragmentFiles_itemCountTeacher);
                ci_count_class = itemView.FindViewById<_BaseCircleImageView>(Resource.Id.fragmentFiles_itemCIcountClass);
                ci_count_teacher = itemView.FindViewById<_BaseCircleImageView>(Resource.Id.fragmentFiles_itemCIcountTeacher);
                ci_subtitle = itemView.FindViewById<_BaseCircleImageView>(Resource.Id.fragmentFiles_itemCIsubTitle);

                rl_subtitle = itemView.FindViewById<RelativeLayout>(Resource.Id.fragmentFiles_rootsubTitle);

                tvCountTeacher.Click += TvCountTeacher_Click;
                tvCountClass.Click += TvCountClass_Click;
                tvSubTitle.Click += TvSubTitle_Click;

                // Forwards the row whatever its kind or lock state; the null-conditional Invoke
                // makes this a no-op when nothing is subscribed.
                itemView.Click += (s, e) =>
                {
                    var index = (int)ItemView.Tag;
                    adapter.OnClick?.Invoke(adapter.sessions[index], adapter.allowOpenInDevice);
                };
            }

            /// <summary>
            /// Toasts the FileFromClass label, a space, and ClassFileCount passed through
            /// ToPersianNumberIfNeed.
            /// </summary>
            private void TvCountClass_Click(object sender, EventArgs e)
            {
                var index = (int)ItemView.Tag;
                var model = Adapter.sessions[index];
                Utils.ToastShow(ItemView.Context, ItemView.Context.GetString(Resource.String.FileFromClass) + " " + model.ClassFileCount.ToString().ToPersianNumberIfNeed(), true, false);
            }

            /// <summary>
            /// Same as the class counter, using FileFromTeacher and TeacherFileCount.
            /// </summary>
            private void TvCountTeacher_Click(object sender, EventArgs e)
            {
                var index = (int)ItemView.Tag;
                var model = Adapter.sessions[index];
                Utils.ToastShow(ItemView.Context, ItemView.Context.GetString(Resource.String.FileFromTeacher) + " " + model.TeacherFileCount.ToString().ToPersianNumberIfNeed(), true, false);
            }

            /// <summary>
            /// Teacher and online-training rows treat a subtitle tap like a row tap. Every other
            /// kind, ordinary sessions included, only toasts FilesCountText.
            /// </summary>
            private void TvSubTitle_Click(object sender, EventArgs e)
            {
                var index = (int)ItemView.Tag;
                var model = Adapter.sessions[index];
                if (model.IsOnlineTrainingFileItem || model.IsTeacherFileItem)
                {
                    Adapter.OnClick?.Invoke(model, Adapter.allowOpenInDevice);
                }
                else
                {
                    Utils.ToastShow(ItemView.Context, model.FilesCountText.ToPersianNumberIfNeed(), true, false);
                }
            }
        }

        /// <summary>
        /// All rows share fragment_files_item, so viewType is not consulted.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = inflater.Inflate(Resource.Layout.fragment_files_item, parent, false);
            var vh = new SessionFilesViewHolder(this, itemView);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var sessionHolder = holder as SessionFilesViewHolder;
            var session = sessions[position];
            // Written before any styling so the click handlers can resolve this row.
            sessionHolder.ItemView.Tag = position;

            // Title by kind: teacher rows show the teacher's full name, online-training rows the
            // OnlineTrainingFiles string, and all others SessionNumberText. Locked rows get their
            // title here too.
            if (session.IsTeacherFileItem)
                sessionHolder.tvTitle.Text = session.Teacher.FullName;
            else if (session.IsOnlineTrainingFileItem)
                sessionHolder.tvTitle.Text = context.GetString(Resource.String.OnlineTrainingFiles);
            else
                sessionHolder.tvTitle.Text = session.SessionNumberText;

            // The lock check runs before the kind checks, so a locked row of any kind gets the
            // gray lock icon from this block, with the subtitle, counts and circles cleared.
            if (session.IsLocked)
            {
                // Text and circle bitmaps are cleared rather than the views hidden. The subtitle
                // container returns to wrap-content, undoing any fixed width a previous ordinary
                // row set on this holder.
                sessionHolder.ivIconBG.SetImageResource(Resource.Color.circle_gray);
                sessionHolder.ivIconBG.SetBorderColorResource(Resource.Color.gray);
                sessionHolder.ivIcon.SetImageResource(Resource.Drawable.ic_lock_img);
                sessionHolder.tvSubTitle.Text = string.Empty;
                sessionHolder.tvCountClass.Text = string.Empty;
                sessionHolder.tvCountTeacher.Text = string.Empty;
                sessionHolder.rl_subtitle.LayoutParameters.Width = LinearLayout.LayoutParams.WrapContent;
                sessionHolder.tvSubTitle.Gravity = GravityFlags.Start;
                sessionHolder.ci_count_teacher.SetImageBitmap(null);
                sessionHolder.ci_count_class.SetImageBitmap(null);
                sessionHolder.ci_subtitle.SetImageBitmap(null);
            }
            else if (session.IsTeacherFileItem)
            {
                // Teacher rows show FilesCountText in black, start-aligned, on the yellow circle
                // with the books icon. The three counter circles are emptied so no colored dots
                // from an earlier ordinary row remain.
                sessionHolder.tvSubTitle.Text = session.FilesCountText;
                sessionHolder.tvSubTitle.SetTextColor(Android.Graphics.Color.Black);
                sessionHolder.ivIconBG.SetImageResource(Resource.Color.Circle_yellow_bg);
                sessionHolder.ivIcon.SetImageResource(Resource.Drawable.ic_books);

                sessionHolder.rl_subtitle.LayoutParameters.Width = LinearLayout.LayoutParams.WrapContent;
                sessionHolder.tvSubTitle.Gravity = GravityFlags.Start;

                sessionHolder.ci_count_teacher.SetImageBitmap(null);
                sessionHolder.ci_count_class.SetImageBitmap(null);
                sessionHolder.ci_subtitle.SetImageBitmap(null);
            }
            else if (session.IsOnlineTrainingFileItem)
            {
                // Same arrangement as the teacher row, with the circle_green_online background and
                // the training icon.
                sessionHolder.ivIconBG.SetImageResource(Resource.Color.circle_green_online);
                sessionHolder.ivIcon.SetImageResource(Resource.Drawable.ic_training);
                sessionHolder.tvSubTitle.Text = session.FilesCountText;
                sessionHolder.tvSubTitle.SetTextColor(Android.Graphics.Color.Black);

                sessionHolder.rl_subtitle.LayoutParameters.Width = LinearLayout.LayoutParams.WrapContent;
                sessionHolder.tvSubTitle.Gravity = GravityFlags.Start;

                sessionHolder.ci_count_teacher.SetImageBitmap(null);
                sessionHolder.ci_count_class.SetImageBitmap(null);
                sessionHolder.ci_subtitle.SetImageBitmap(null);
            }
            else if (session.IsTermFiles)
            {
                // Term-file rows follow the same pattern with the circle_orange_term background
                // and the ic_pink_book icon.
                sessionHolder.ivIconBG.SetImageResource(Resource.Color.circle_orange_term);
                sessionHolder.ivIcon.SetImageResource(Resource.Drawable.ic_pink_book);
                sessionHolder.tvSubTitle.Text = session.FilesCountText;
                sessionHolder.tvSubTitle.SetTextColor(Android.Graphics.Color.Black);

                sessionHolder.rl_subtitle.LayoutParameters.Width = LinearLayout.LayoutParams.WrapContent;
                sessionHolder.tvSubTitle.Gravity = GravityFlags.Start;

                sessionHolder.ci_count_teacher.SetImageBitmap(null);
                sessionHolder.ci_count_class.SetImageBitmap(null);
                sessionHolder.ci_subtitle.SetImageBitmap(null);
            }
            else
            {
                // Ordinary sessions show the three counts as white text over colored circles, with
                // the subtitle holding FilesCount instead of FilesCountText. Because holders are
                // recycled, whatever this branch sets must also be set by the other branches, or
                // the next row bound to the holder keeps it.
                sessionHolder.tvCountClass.Text = session.ClassFileCount.ToString().ToPersianNumberIfNeed();
                sessionHolder.tvCountTeacher.Text = session.TeacherFileCount.ToString().ToPersianNumberIfNeed();
                sessionHolder.tvSubTitle.Text = session.FilesCount.ToString().ToPersianNumberIfNeed();

                sessionHolder.tvCountClass.SetTextColor(Android.Graphics.Color.White);
                sessionHolder.tvCountTeacher.SetTextColor(Android.Graphics.Color.White);
                sessionHolder.tvSubTitle.SetTextColor(Android.Graphics.Color.White);
                sessionHolder.tvTitle.Text = session.SessionNumberText;

                sessionHolder.ivIconBG.SetImageResource(Resource.Color.Circle_bg_blue);
                sessionHolder.ivIcon.SetImageResource(Resource.Drawable.ic_file_ic);

                sessionHolder.ci_count_teacher.SetImageResource(Resource.Color.Circle_yellow_bg);
                sessionHolder.ci_count_class.SetImageResource(Resource.Color.circle_green_online);
                sessionHolder.ci_subtitle.SetImageResource(Resource.Color.Circle_bg_blue);
                // Converts 25 dp to pixels through the display density. At density 2.0 this is 50
                // px; the cast truncates, so 1.5 × 25 = 37.5 gives 37.
                sessionHolder.rl_subtitle.LayoutParameters.Width = (int)(context.Resources.DisplayMetrics.Density * 25);
                sessionHolder.tvSubTitle.Gravity = GravityFlags.Center;
            }
        }

        /// <summary>
        /// Counts the constructor's list at call time.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                return sessions.Count;
            }
        }
    }
}
