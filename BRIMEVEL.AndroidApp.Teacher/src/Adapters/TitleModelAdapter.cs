/*
 * Shows TitleModel items as tappable labels, drawing an item whose Selected flag is set with a
 * blue background and white text and the others white with black text. A tap only reports the item
 * through OnItemClick and does not change the selection itself. Selection changes go through the
 * SelectedItem setter, which clears the previously selected item, marks the new one and redraws
 * the whole list.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    class TitleModelAdapter : RecyclerView.Adapter
    {
        public class TitleModelViewHolder : RecyclerView.ViewHolder
        {
            internal TextView btnDate;

            public TitleModelViewHolder(TitleModelAdapter adapter, View itemView) : base(itemView)
            {
                btnDate = itemView.FindViewById<TextView>(Resource.Id.btnDate);
                btnDate.Typeface = FontSystem.Get_iran_sans(itemView.Context);
                // The position comes from the tag set in OnBindViewHolder and is unboxed straight
                // to int before the item is looked up.
                btnDate.Click += (s, e) =>
                {
                    int position = (int)itemView.Tag;
                    TitleModel model = adapter.list[position];
                    adapter.OnItemClick?.Invoke(model);
                };
            }
        }

        public delegate void OnClickEvent(TitleModel model);
        public event OnClickEvent OnItemClick;

        public List<TitleModel> list;
        LayoutInflater inflater;

        /// <summary>
        /// When true, assigning SelectedItem the item that is already selected deselects it; when
        /// false that assignment leaves the selection as it is.
        /// </summary>
        public bool AllowNoSelection { get; set; }

        public TitleModelAdapter(Context context, List<TitleModel> list)
        {
            this.list = list;
            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var v = inflater.Inflate(Resource.Layout.RecyclerDate, parent, false);
            var viewHolder = new TitleModelViewHolder(this, v);
            return viewHolder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            TitleModelViewHolder viewHolder = holder as TitleModelViewHolder;
            TitleModel model = list[position];
            viewHolder.ItemView.Tag = position;
            viewHolder.btnDate.Text = model.Title;
            if (model.Selected)
            {
                viewHolder.btnDate.SetBackgroundResource(Resource.Drawable.BlueScore);
                viewHolder.btnDate.SetTextColor(Android.Graphics.Color.White);
            }
            else
            {
                viewHolder.btnDate.SetBackgroundResource(Resource.Drawable.White);
                viewHolder.btnDate.SetTextColor(Android.Graphics.Color.Black);
            }
        }

        public override int ItemCount => list.Count;

        public TitleModel SelectedItem
        {
            get
            {
                // Returns the first item whose Selected flag is set, or null when none is.
                return list.FirstOrDefault(x => x.Selected);
            }
            set
            {
                var old = list.FirstOrDefault(x => x.Selected);
                if (old != null)
                {
                    // Assigning the selected item again is a toggle only when AllowNoSelection is
                    // set; either way the method stops here.
                    if (old == value)
                    {
                        if (AllowNoSelection)
                        {
                            old.Selected = false;
                            this.NotifyDataSetChanged();
                        }
                        return;
                    }
                    else
                    {
                        old.Selected = false;
                    }
                }
                // A null value clears the old item's flag and returns before NotifyDataSetChanged,
                // so the list is not redrawn by this call.
                if (value == null) return;
                // The item is found by ID, so value may be a different instance from the one the
                // list holds; the list's own instance is the one marked.
                list.Find(x => x.ID == value.ID).Selected = true;
                this.NotifyDataSetChanged();
            }
        }
    }
}
