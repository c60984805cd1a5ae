/*
 * Shows a list of class models as RecyclerView rows inflated from row_class and raises OnClick
 * with the model of the tapped row. OnBindViewHolder writes each row's position into its item
 * view's Tag, and the click handler attached once per view holder reads that Tag back to index the
 * same list, so the list must not change without the adapter being told. A row shows its session
 * count only when it is above zero.
 */
using AndroidX.RecyclerView.Widget;
using System.Collections.Generic;
using Android.Content;
using Refractored.Controls;
using Android.Widget;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Android.Views;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class ClassesAdapter : RecyclerView.Adapter
    {
        public delegate void OnClickHandler(BRIMEVEL.AndroidApp.Teacher.Models.ClassModel model);

        Context context;
        /// <summary>
        /// Held by reference, not copied; ItemCount, binding and the click lookup all read this
        /// same list.
        /// </summary>
        List<BRIMEVEL.AndroidApp.Teacher.Models.ClassModel> classes;
        LayoutInflater inflater;

        public event OnClickHandler OnClick;

        public ClassesAdapter(Context context, List<BRIMEVEL.AndroidApp.Teacher.Models.ClassModel> classes)
        {
            this.context = context;
            this.classes = classes;
            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = inflater.Inflate(Resource.Layout.row_class, parent, false);
            ClassesViewHolder holder = new ClassesViewHolder(this, itemView);
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ClassesViewHolder mHolder = holder as ClassesViewHolder;
            BRIMEVEL.AndroidApp.Teacher.Models.ClassModel model = classes[position];

            // The click handler reads this value, so it must be refreshed on each bind because a
            // recycled holder moves between positions.
            mHolder.ItemView.Tag = position;

            // A class titled Algebra with id 12 shows as "Algebra - 12".
            mHolder.tvTitle.Text = model.ClassTitle + " - " + model.ClassId;

            if (model.SessionsCount > 0)
            {
                mHolder.tvSubTitle.Visibility = ViewStates.Visible;

                // In right-to-left mode the count passes through ToPersianNumberIfNeed before
                // being appended to the session_count label; otherwise the plain digits are used.
                if (Helpers.PreferencesManager.IsRtl)
                    mHolder.tvSubTitle.Text = context.GetString(Resource.String.session_count) + model.SessionsCount.ToString().ToPersianNumberIfNeed();
                else
                    mHolder.tvSubTitle.Text = context.GetString(Resource.String.session_count) + model.SessionsCount.ToString();

                mHolder.tvSubTitle.Gravity = GravityFlags.Start;
            }
            else
            {
                // Invisible, unlike Gone, keeps the subtitle's space in the row, so rows with and
                // without a count keep the same layout.
                mHolder.tvSubTitle.Visibility = ViewStates.Invisible;
            }

            mHolder.ivIcon.SetImageResource(Resource.Drawable.icon_user_2);
            // -2 is the WRAP_CONTENT value, so the subtitle container sizes to its content.
            mHolder.rl_subtitle.LayoutParameters.Width = -2;
        }

        public override int ItemCount => classes.Count;

        public class ClassesViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvTitle;
            internal WelnenexTextView tvSubTitle;
            internal _BaseCircleImageView ivIconBG;
            internal ImageView ivIcon;
            internal RelativeLayout rl_subtitle;
            public ClassesViewHolder(ClassesAdapter adapter, View itemView) : base(itemView)
            {
                tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                tvSubTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvSubTitle);
                ivIconBG = itemView.FindViewById<_BaseCircleImageView>(Resource.Id.ivIconBG);
                ivIcon = itemView.FindViewById<ImageView>(Resource.Id.ivIcon);
                rl_subtitle = itemView.FindViewById<RelativeLayout>(Resource.Id.rl_subtitle);

                // Attached once when the holder is created; the position comes from the Tag set in
                // OnBindViewHolder, not from when the holder was made.
                itemView.Click += (object s, System.EventArgs e) =>
                {
                    var view = s as View;
                    int i = (int)view.Tag;
                    // With no subscriber the tap is ignored.
                    adapter.OnClick?.Invoke(adapter.classes[i]);
                };
            }
        }
    }
}
