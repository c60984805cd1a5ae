/*
 * Caches a term row's title view. On a tap, it raises the given handler with a TermEvent carrying
 * the Id of the adapter.terms entry at the index stored in the row's Tag.
 */
using System;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using BRIMEVEL.AndroidApp.Student.Widgets;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class SelectTermViewHolder : RecyclerView.ViewHolder
    {
        internal WelnenexTextView tvItem;

        public SelectTermViewHolder(SelectTermAdapter adapter, EventHandler<SelectTermAdapter.TermEvent> Event, View itemView) : base(itemView)
        {

            tvItem = itemView.FindViewById<WelnenexTextView>(Resource.Id.item_select_term_tvTitle);

            itemView.Click += (s, e) =>
            {
                var item = s as View;
                // A row with no Tag yet is ignored.
                if (item.Tag == null) return;

                var index = (int)item.Tag;
                var term = adapter.terms[index];

                var termModel = new SelectTermAdapter.TermEvent
                {
                    TermId = term.Id
                };
                // The sender passed is null, not the tapped view.
                Event(null, termModel);
            };
        }
    }
}
