/*
 * Binds chat contacts to rows, in one of two modes fixed when the adapter is made.
 * OnBindViewHolder stores each row's position in its view's Tag and fills the picture, name and
 * either the message fields or the kind. Each holder's click handler reads that Tag back to find
 * the contact and raises OnContactClick with it.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Refractored.Controls;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters.Chat
{
    /// <summary>
    /// Chat contacts, each with picture, name and kind. In the list of chats (hasMessages) a row
    /// shows the last message, its time and the unread count instead of the kind. Tapping a row
    /// raises OnContactClick.
    /// </summary>
    public class ContactsAdapter : RecyclerView.Adapter
    {
        public delegate void OnContactClickHandler(ContactModel contact);
        public event OnContactClickHandler OnContactClick;

        /// <summary>
        /// Public and read at both bind and click time; a null list gives zero rows.
        /// </summary>
        public List<ContactModel> Contacts;
        /// <summary>
        /// Readonly, so every row of one adapter is bound in the same mode.
        /// </summary>
        readonly bool hasMessages;
        readonly LayoutInflater inflater;

        public ContactsAdapter(Context context, List<ContactModel> contacts, bool hasMessages = false)
        {
            Contacts = contacts;
            this.hasMessages = hasMessages;
            inflater = LayoutInflater.From(context);
        }

        public override int ItemCount => Contacts?.Count ?? 0;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new ContactViewHolder(this, inflater.Inflate(Resource.Layout.row_contact, parent, false));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as ContactViewHolder;
            var contact = Contacts[position];
            // The click handler reads this position to find the contact.
            vh.ItemView.Tag = position;

            vh.tvName.Text = contact.FullName;
            // Groups and single users take their pictures from different helpers.
            if (contact.IsGroup)
                Utils.SetChatGroupPicture(vh.ivUser, contact);
            else
                Utils.SetUserPicture(vh.ivUser, contact);

            if (hasMessages)
            {
                vh.tvSubtitle.Text = contact.LastMessage;
                vh.tvTime.Text = contact.LastTime.ToPersianNumberIfNeed();
                vh.tvUnreadCount.Text = contact.UnreadCount.ToString().ToPersianNumberIfNeed();
                // A count of 0 hides the badge. Visibility is set on every bind because holders
                // are reused between rows.
                vh.tvUnreadCount.Visibility = contact.UnreadCount > 0 ? ViewStates.Visible : ViewStates.Gone;
                vh.tvTime.Visibility = ViewStates.Visible;
            }
            else
            {
                // The other mode shows the contact's kind and hides the message-only views.
                vh.tvSubtitle.Text = contact.UserType;
                vh.tvUnreadCount.Visibility = ViewStates.Gone;
                vh.tvTime.Visibility = ViewStates.Gone;
            }
        }

        class ContactViewHolder : RecyclerView.ViewHolder
        {
            internal CircleImageView ivUser;
            internal WelnenexTextView tvName, tvSubtitle, tvTime, tvUnreadCount;

            public ContactViewHolder(ContactsAdapter adapter, View itemView) : base(itemView)
            {
                ivUser = itemView.FindViewById<CircleImageView>(Resource.Id.ivUser);
                tvName = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvName);
                tvSubtitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvSubtitle);
                tvTime = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTime);
                tvUnreadCount = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvUnreadCount);

                // The index comes from the Tag written at bind, so a click yields the contact the
                // row was last bound to.
                itemView.Click += (s, e) => adapter.OnContactClick?.Invoke(adapter.Contacts[ItemView.Tag.ToInt()]);
            }
        }
    }
}
