/*
 * Lists classes, each with a title built from the class title and id and, when the class has
 * sessions, a subtitle with the session count. Binding stores the row position in the item view's
 * Tag. The holder's click handler reads it back and raises OnClick with the class at that index.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Object = Java.Lang.Object;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class ClassesAdapter : RecyclerView.Adapter
    {
        private Context context;
        private List<ClassModel> classes;

        LayoutInflater inflater;

        public delegate void OnClickHandler(ClassModel model);
        public event OnClickHandler OnClick;

        public ClassesAdapter(Context context, List<ClassModel> classes)
        {
            this.context = context;

            this.classes = classes;

            inflater = LayoutInflater.From(context);
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = inflater.Inflate(Resource.Layout.item_my_classes, parent, false);
            var vh = new ClassesViewHolder(this, view);
            return vh;

        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ClassesViewHolder vh = holder as ClassesViewHolder;

            var model = classes[position];
            vh.ItemView.Tag = position;
            // Example: title "Math" with id 12 gives "Math - 12".
            vh.tvTitle.Text = model.ClassTitle + " - " + model.ClassId;

            // Rows with no sessions hide the subtitle as Invisible rather than Gone, so the row
            // keeps the subtitle's space.
            if (model.SessionsCount > 0)
            {
                vh.tvSubTitle.Visibility = ViewStates.Visible;
                // In right-to-left mode the count passes through ToPersianNumberIfNeed before it
                // is appended to the label. Otherwise the count's digits are appended as they are,
                // so 12 gives the label followed by "12".
                if (PreferencesManager.IsRtl)
                {
                    vh.tvSubTitle.Text = context.GetString(Resource.String.sessionsCount) + (model.SessionsCount.ToString()).ToPersianNumberIfNeed();

                }
                else
                {
                    vh.tvSubTitle.Text = context.GetString(Resource.String.sessionsCount) + (model.SessionsCount.ToString());
                }
                vh.tvSubTitle.Gravity = GravityFlags.Start;
            }
            else
            {
                vh.tvSubTitle.Visibility = ViewStates.Invisible;
            }

            // Every row gets the same icon, and on each bind the subtitle container's width is set
            // to wrap its content.
            vh.ivIcon.SetImageResource(Resource.Drawable.user);
            vh.rl_subtitle.LayoutParameters.Width = LinearLayout.LayoutParams.WrapContent;

        }
        public override int ItemCount => classes.Count;





        public class ClassesViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvTitle;
            internal WelnenexTextView tvSubTitle;
            internal Refractored.Controls._BaseCircleImageView ivIconBG;
            internal ImageView ivIcon;
            internal RelativeLayout rl_subtitle;

            public ClassesViewHolder(ClassesAdapter adapter, View itemView) : base(itemView)
            {
                tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                tvSubTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvSubTitle);
                ivIconBG = itemView.FindViewById<Refractored.Controls._BaseCircleImageView>(Resource.Id.ivIconBG);
                ivIcon = itemView.FindViewById<ImageView>(Resource.Id.ivIcon);
                rl_subtitle = itemView.FindViewById<RelativeLayout>(Resource.Id.rl_subtitle);

                itemView.Click += (s, e) =>
                {
                    View view = s as View;
                    // The Tag is the position written in OnBindViewHolder for the row this view
                    // currently shows.
                    int postion = (int)view.Tag;
                    adapter.OnClick?.Invoke(adapter.classes[postion]);
                };

            }
        }
    }
}
