/*
 * Shows a list of TermInstituteModel items in a RecyclerView by inflating one layout per row and
 * writing each term's Title into the holder's text view. Each view holder gets the adapter's click
 * handlers, and each row's position is stored in its view's Tag.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Models;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class SelectTermAdapter : RecyclerView.Adapter
    {
        #region Content

        public class TermEvent
        {
            public Int32 TermId { get; set; }
        }

        #endregion Content

        #region Events

        public event EventHandler<TermEvent> OnTermClick;

        #endregion Events

        #region Fields

        /// <summary>
        /// ItemCount and binding read this list directly, so a null list throws.
        /// </summary>
        public List<TermInstituteModel> terms;

        private Context context;
        private LayoutInflater inflater;
        private Int32 layoutId;

        #endregion Fields

        #region Properties

        public override Int32 ItemCount => this.terms.Count;

        #endregion Properties

        public SelectTermAdapter(Context context, List<TermInstituteModel> dataList, Int32 layoutId)
        {
            this.terms = dataList;
            this.context = context;
            this.inflater = LayoutInflater.From(context: this.context);
            this.layoutId = layoutId;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, Int32 viewType)
        {
            View view = this.inflater.Inflate(this.layoutId, parent, false);
            // Passing OnTermClick hands over its current delegate list, so handlers subscribed
            // after a holder is created never reach that holder.
            SelectTermViewHolder vh = new SelectTermViewHolder(this, OnTermClick, view);

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, Int32 position)
        {
            TermInstituteModel item = this.terms[index: position];

            // Holders come only from OnCreateViewHolder, so this cast yields a
            // SelectTermViewHolder.
            SelectTermViewHolder vh = holder as SelectTermViewHolder;
            vh.tvItem.Text = item.Title;
            // Tag holds the row index; the third row gets 2.
            vh.ItemView.Tag = position;
        }
    }
}
