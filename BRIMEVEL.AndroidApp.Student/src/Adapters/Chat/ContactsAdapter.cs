/*
 * Binds a list of contacts to contact_item rows. OnCreateViewHolder inflates a row, and a
 * ContactViewHolder caches its views and attaches one click handler that lasts as long as the row.
 * OnBindViewHolder fills those views from Contacts[position] and stores the position in the row's
 * Tag. The click handler reads that tag back and looks the contact up in the adapter's current
 * Contacts list. Because of this, the list and the rows on screen must agree, or a tap reports the
 * wrong contact.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Refractored.Controls;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;

namespace BRIMEVEL.AndroidApp.Student.Adapters.Chat
{
    /// <summary>
    /// Lists chat contacts. With hasMessages (the chats a user has) a row shows the last message,
    /// its time and the unread count; otherwise it shows the contact's user type. A tap raises
    /// OnContactClick with the row's contact.
    /// </summary>
    public class ContactsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Public and read at tap time as well as at bind, so replacing or changing it changes
        /// which contact a later tap reports.
        /// </summary>
        public List<ContactModel> Contacts;
        /// <summary>
        /// Fixed at construction; for every row it decides whether the message fields or the user
        /// type are shown.
        /// </summary>
        readonly bool hasMessages;
        readonly LayoutInflater inflater;

        public event Action<ContactModel> OnContactClick;

        public ContactsAdapter(Context context, List<ContactModel> contacts, bool hasMessages)
        {
            Contacts = contacts;
            this.hasMessages = hasMessages;
            inflater = LayoutInflater.From(context);
        }

        public override int ItemCount => Contacts.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = inflater.Inflate(Resource.Layout.contact_item, parent, false);
            return new ContactViewHolder(this, view);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as ContactViewHolder;
            var contact = Contacts[position];

            viewHolder.tvTitle.Text = contact.FullName;
            if (hasMessages)
            {
                viewHolder.tvSubtitle.Text = contact.LastMessage;
                // LastTime may be null, which leaves the time empty; digits turn Persian only when
                // PreferencesManager.IsRtl is set.
                viewHolder.tvTime.Text = contact.LastTime?.ToPersianNumberIfNeed();
                // A count of 0 or less hides the badge; its text is still set, so a hidden badge
                // holds, for example, "0".
                viewHolder.rlUnreadCount.Visibility = contact.UnreadCount > 0 ? ViewStates.Visible : ViewStates.Gone;
                viewHolder.tvUnreadCount.Text = contact.UnreadCount.ToString().ToPersianNumberIfNeed();
            }
            else
            {
                viewHolder.tvSubtitle.Text = contact.UserType;
                // Rows are reused, so the time and the badge are cleared here; otherwise a row
                // that last showed a chat could keep that chat's time and count.
                viewHolder.tvTime.Text = "";
                viewHolder.rlUnreadCount.Visibility = ViewStates.Gone;
            }

            if (contact.IsGroup)
                Utils.SetChatGroupPicture(viewHolder.ivProfile, contact);
            else
                Utils.SetUserPicture(viewHolder.ivProfile, contact);

            // The row's position is read back by the click handler made at creation.
            viewHolder.ItemView.Tag = position;
        }

        public class ContactViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvTitle, tvSubtitle, tvTime, tvUnreadCount;
            internal CircleImageView ivProfile;
            internal RelativeLayout rlUnreadCount;

            public ContactViewHolder(ContactsAdapter adapter, View itemView) : base(itemView)
            {
                tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                tvSubtitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvSubtitle);
                tvTime = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTime);
                tvUnreadCount = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvUnreadCount);
                ivProfile = itemView.FindViewById<CircleImageView>(Resource.Id.ivProfile);
                rlUnreadCount = itemView.FindViewById<RelativeLayout>(Resource.Id.rlUnreadCount);

                itemView.Click += (s, e) =>
                {
                    // The cast expects the int stored in OnBindViewHolder, so the index is the
                    // position as of the row's last bind.
                    int position = (int)(s as View).Tag;
                    adapter.OnContactClick?.Invoke(adapter.Contacts[position]);
                };
            }
        }
    }
}
