/*
 * Shows messages as cards with title, text, sender and date. The card background is white for read
 * messages and the light primary color for unread ones. The constructor inflater and both colors
 * are resolved once and reused on every bind. When the last message in the list is bound, the
 * adapter raises OnScrollEnded so a subscriber learns the end of the list has been reached.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Models;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class MessagesAdapter : RecyclerView.Adapter
    {
        #region / //----------------------  ATTRIBUTES  ----------------------

        Context context;
        List<MessagesModel> listMessages;
        LayoutInflater inflater;
        Color white, colorPrimaryLight;


        #endregion

        #region / //----------------------  CONSTRUCTOR  ----------------------

        public MessagesAdapter(Context context, List<MessagesModel> paymentList)
        {
            this.context = context;
            this.listMessages = paymentList;
            inflater = LayoutInflater.From(context);
            // Colors are resolved from resources once here rather than on each bind.
            white = new Color(ContextCompat.GetColor(context, Resource.Color.white));
            colorPrimaryLight = new Color(ContextCompat.GetColor(context, Resource.Color.colorPrimaryLight));
        }
        #endregion

        #region / //----------------------  EVENTS  ----------------------

        /// <summary>
        /// Raised from OnBindViewHolder whenever the row holding the list's last message is bound.
        /// </summary>
        public delegate void OnScrollEndedHandler();
        public event OnScrollEndedHandler OnScrollEnded;
        #endregion

        #region / //----------------------  METHODS  ----------------------

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = inflater.Inflate(Resource.Layout.cardview001_Message, parent, false);
            MessagesViewHolder holder = new MessagesViewHolder(this, view);
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            MessagesViewHolder labelsHolder = (holder as MessagesViewHolder);
            MessagesModel message = listMessages[position];
            labelsHolder.ItemView.Tag = position;
            labelsHolder.tvTitle.Text = message.Title;
            labelsHolder.tvText.Text = message.Text;
            labelsHolder.tvSender.Text = message.Sender;
            labelsHolder.tvDate.Text = message.Date;
            // This walks two levels up from the title view and expects a CardView there. If the
            // row layout changes that nesting, the cast yields null and the call throws.
            if (message.Read)
                (labelsHolder.tvTitle.Parent.Parent as CardView).SetCardBackgroundColor(white);
            else
                (labelsHolder.tvTitle.Parent.Parent as CardView).SetCardBackgroundColor(colorPrimaryLight);

            // IndexOf finds the first entry equal to this message. The event fires on every bind
            // of the last row, so scrolling away and back raises it again.
            if (listMessages.IndexOf(message) == listMessages.Count - 1)
            {
                OnScrollEnded?.Invoke();
            }
        }

        #endregion

        #region / //----------------------  PROPERTIES  ----------------------

        public override int ItemCount => listMessages.Count;
        #endregion

        #region / //----------------------  VIEWHOLDER  ----------------------

        public class MessagesViewHolder : RecyclerView.ViewHolder
        {
            /// <summary>
            /// These are internal so the adapter can set them directly during binding.
            /// </summary>
            internal TextView tvTitle, tvText, tvSender, tvDate;
            
            public MessagesViewHolder(MessagesAdapter messagesAdapter, View itemView) : base(itemView)
            {
                tvTitle = itemView.FindViewById<TextView>(Resource.Id.tvTitle);
                tvText = itemView.FindViewById<TextView>(Resource.Id.tvText);
                tvSender = itemView.FindViewById<TextView>(Resource.Id.tvSender);
                tvDate = itemView.FindViewById<TextView>(Resource.Id.tvDate);
            }
        }

        #endregion

    }
}
