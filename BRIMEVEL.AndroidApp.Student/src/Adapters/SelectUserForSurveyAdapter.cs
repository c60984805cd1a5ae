/*
 * Shows users with name, description and picture, and raises OnUserClick with a copy of the tapped
 * user's ids, term, name and picture. Each holder captures the event delegate at creation. On a
 * tap, it uses the position tag set during binding to fetch the user from the adapter's list. The
 * row view is passed as sender, and the event needs a subscriber by the time holders are created.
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
    public class SelectUserForSurveyViewHolder : RecyclerView.ViewHolder
    {
        internal _BaseCircleImageView ivPic;

        internal WelnenexTextView tvTitle, tvDesc;

        public SelectUserForSurveyViewHolder(SelectUserForSurveyAdapter adapter, EventHandler<SelectUserForSurveyAdapter.UserEvent> OnUserClick, View itemView) : base(itemView)
        {
            itemView.Click += (s, e) =>
             {
                 var item = s as View;
                 // An unbound row has no tag yet and ignores the tap.
                 if (item.Tag == null) return;

                 var index = (int)item.Tag;
                 var user = adapter.listUsers[index];

                 // A fresh UserEvent is built so the handler never receives the list model itself;
                 // Picture is still the same array reference.
                 var userModel = new SelectUserForSurveyAdapter.UserEvent
                 {
                     EntryId = user.EntryId,
                     EmployeeId = user.EmployeeId,
                     TermId = user.TermId,
                     FullName = user.FullName,
                     Picture = user.Picture
                 };

                 OnUserClick(s, userModel);
             };
            ivPic = itemView.FindViewById<_BaseCircleImageView>(Resource.Id.FragmentSelectUser_IvPic);
            tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.item_select_term_tvTitle);
            tvDesc = itemView.FindViewById<WelnenexTextView>(Resource.Id.FragmentSelectUser_TvDesc);
        }
    }

    public class SelectUserForSurveyAdapter : RecyclerView.Adapter
    {
        public List<UsersForSurveyModel> listUsers;
        Context context;
        LayoutInflater inflater;
        int layoutId;

        public event EventHandler<UserEvent> OnUserClick;

        public class UserEvent
        {
            public long? EntryId { get; set; }
            public long? EmployeeId { get; set; }
            public int TermId { get; set; }
            public string FullName { get; set; }
            public byte[] Picture { get; set; }
        }

        public SelectUserForSurveyAdapter(Context context, List<UsersForSurveyModel> dataList, int layoutId)
        {
            listUsers = dataList;
            this.context = context;
            this.inflater = LayoutInflater.From(this.context);
            this.layoutId = layoutId;
        }

        public override int ItemCount
        {
            get
            {
                return listUsers.Count;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = inflater.Inflate(layoutId, parent, false);
            var vh = new SelectUserForSurveyViewHolder(this, OnUserClick, itemView);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var user = listUsers[position];

            var userHolder = holder as SelectUserForSurveyViewHolder;
            userHolder.tvDesc.Text = user.Desc;
            userHolder.tvTitle.Text = user.FullName;
            // ToBitmap comes from the Helpers extensions. When it yields null, the bundled profile
            // drawable is shown, which also replaces any bitmap left by a recycled row.
            var bitmap = user.Picture.ToBitmap();
            if (bitmap != null)
            {
                userHolder.ivPic.SetImageBitmap(bitmap);
            }
            else
            {
                userHolder.ivPic.SetImageResource(Resource.Drawable.UserProfileImage);
            }

            // Set on every bind; the tap handler reads it back to find this user.
            userHolder.ItemView.Tag = position;
        }
    }
}
