/*
 * Shows tuition detail rows in a RecyclerView and reports taps back to the owner through
 * OnClicked. Each holder finds its four text views and wires one click handler when it is created.
 * Binding writes the row's position into the item view's tag, and the handler reads that tag back
 * to find the model. Errors during binding or clicking are logged instead of thrown.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Teacher.Models;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters.Teachers
{
    public class TuitionDetailsAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        private readonly Android.Content.Context context;
        private readonly List<TuitionDetailsModel> items;
        private readonly LayoutInflater inflater;

        /// <summary>
        /// Raised with the tapped row's model; nothing is raised if no one has subscribed.
        /// </summary>
        public event Action<TuitionDetailsModel> OnClicked;
        public TuitionDetailsAdapter(Android.Content.Context context, List<TuitionDetailsModel> items)
        {
            this.context = context;
            this.items = items;
            this.inflater = LayoutInflater.From(context);
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = inflater.Inflate(Resource.Layout.row_tuition_details_item, parent, false);
            // The holder gets the adapter so its click handler can reach items and OnClicked
            // later.
            TuitionDetailsViewHolder viewHolder = new TuitionDetailsViewHolder(this, itemView);
            return viewHolder;
        }

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var h = holder as TuitionDetailsViewHolder;
                // Rewritten on every bind, so a recycled view carries the position it currently
                // shows rather than the one it was first created for.
                h.ItemView.Tag = position;
                var model = items[position];
                h.tvSessionCount.Text = model.SessionNumber;
                h.tvClassTitle.Text = model.ClassTitle;
                h.tvPrice.Text = model.Price;
                h.tvStatus.Text = model.Status;
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        public class TuitionDetailsViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
        {
            internal Widgets.WelnenexTextView tvSessionCount;
            internal Widgets.WelnenexTextView tvClassTitle;
            internal Widgets.WelnenexTextView tvPrice;
            internal Widgets.WelnenexTextView tvStatus;
            public TuitionDetailsViewHolder(TuitionDetailsAdapter adapter,Android.Views.View itemView) : base(itemView)
            {
                try
                {
                    tvSessionCount = itemView.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvSessionCount);
                    tvClassTitle = itemView.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvClassTitle);
                    tvPrice = itemView.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvPrice);
                    tvStatus = itemView.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvStatus);

                    // Wired once per holder. The position is looked up from the tag when the click
                    // happens rather than captured here, because the holder is reused for
                    // different rows.
                    itemView.Click += (s, e) =>
                    {
                        try
                        {
                            var position = itemView.Tag.ToInt(-1);
                            // If the tag gives a position outside the list, the indexing throws
                            // and the catch below logs it, so OnClicked is not raised.
                            var model = adapter.items[position];
                            adapter.OnClicked?.Invoke(model);
                        }
                        catch (Java.Lang.Exception ex)
                        {
                            ErrorManager.AddLog(ex);
                        }
                        catch (Exception ex)
                        {
                            ErrorManager.AddLog(ex);
                        }
                    };
                }
                catch (Java.Lang.Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
                catch(Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
            }
        }

        public override int ItemCount
        {
            // Read live from the list passed to the constructor, which the adapter keeps by
            // reference rather than copying.
            get { return items.Count; }
        }
    }
}
