/*
 * Displays a list of TuitionDetailsNewModel rows and reports taps on them. Each holder looks up
 * its views once and keeps them in a TuitionDetailsNewBinder. Every bind hands that binder the
 * row's model together with the adapter-wide priceUnit. The bind also stores the row position in
 * the item view's Tag, and the click handler reads it back to find the model in the adapter's list
 * and raise OnClicked.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Binders;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters.Teachers
{
    public class TuitionDetailsNewAdapter : RecyclerView.Adapter
    {
        private Context context;
        /// <summary>
        /// The caller's list itself is kept, not a copy, and both bind and click index into it by
        /// position.
        /// </summary>
        private List<TuitionDetailsNewModel> items;
        private LayoutInflater inflater;
        /// <summary>
        /// The same unit is passed to every row's binder and is fixed at construction.
        /// </summary>
        private string priceUnit;

        /// <summary>
        /// Raised with the tapped row's model. It is not raised when the position lookup throws.
        /// </summary>
        public event Action<TuitionDetailsNewModel> OnClicked;

        public TuitionDetailsNewAdapter(Context context, List<TuitionDetailsNewModel> items,string priceUnit)
        {
            this.context = context;
            this.items = items;
            this.priceUnit = priceUnit;
            inflater = LayoutInflater.From(context);
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = inflater.Inflate(Resource.Layout.Holder_TuitionDetailsNew, parent, false);
            var vh = new TuitionDetailsNewViewHolder(this, view);
            return vh;
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var view = holder as TuitionDetailsNewViewHolder;
                // Recycled holders are rebound to new positions, so the Tag is rewritten here on
                // every bind for the click handler to read.
                view.ItemView.Tag = position;
                var item = items[position];
                view.viewBinder.Bind(item, priceUnit);
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        public override int ItemCount => items.Count;

        public class TuitionDetailsNewViewHolder : RecyclerView.ViewHolder
        {
            public TuitionDetailsNewViewHolder(TuitionDetailsNewAdapter adapter, View itemView) : base(itemView)
            {
                try
                {
                    // The binder is built with the item view's context and receives the six views
                    // it fills in Bind.
                    viewBinder = new TuitionDetailsNewBinder(itemView.Context)
                    {
                        tvSessionCount = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvSessionCount),
                        tvClassTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvClassTitle),
                        tvPrice = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvPrice),
                        tvStatus = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvStatus),
                        ivStatus = itemView.FindViewById<ImageView>(Resource.Id.ivStatus),
                        tvClassCode = itemView.FindViewById<TextView>(Resource.Id.tvClassCode)
                    };
                    itemView.Click += (s, e) =>
                    {
                        try
                        {
                            // If ToInt yields -1 or any other index outside the list,
                            // items[position] throws, the catch logs it, and OnClicked is not
                            // raised.
                            int position = itemView.Tag.ToInt(-1);
                            TuitionDetailsNewModel item = adapter.items[position];
                            adapter.OnClicked?.Invoke(item);
                        }
                        catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                        catch (Exception ex) { ErrorManager.AddLog(ex); }
                    };
                }
                catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                catch (Exception ex) { ErrorManager.AddLog(ex); }
            }
            internal TuitionDetailsNewBinder viewBinder;
        }
    }
}
