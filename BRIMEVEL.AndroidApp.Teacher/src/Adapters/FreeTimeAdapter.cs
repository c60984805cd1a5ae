/*
 * Lists FreeTimeModel entries as rows with title, date and time text and a switch that mirrors
 * Active. Flipping the switch or tapping the row writes the new state straight into the adapter's
 * list. The caller's list therefore holds the selection, and the caller reads it after the user is
 * done. As in the other adapters, the row's position travels in ItemView.Tag from binding to the
 * handlers.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Interop;
using Java.Lang;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class FreeTimeAdapter : RecyclerView.Adapter
    {
        private Context context;
        /// <summary>
        /// Not copied: Active changes made through the switches land in the caller's own models.
        /// </summary>
        private List<FreeTimeModel> freeTimes;
        private LayoutInflater inflater;

        public FreeTimeAdapter(Context context, List<FreeTimeModel> freeTimes)
        {
            this.context = context;
            this.freeTimes = freeTimes;
            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = inflater.Inflate(Resource.Layout.workinghour_item, parent, false);
            var viewHolder = new FreeTimeViewHolder(this, itemView);
            return viewHolder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var viewHolder = holder as FreeTimeViewHolder;
                // The tag must be set before Checked below. Changing Checked fires CheckedChange,
                // which writes to the index in the tag; with a stale tag from a reused holder, a
                // switch value would land on the wrong model.
                viewHolder.ItemView.Tag = position;

                var model = freeTimes[position];

                viewHolder.tvTitle.Text = model.Title;
                viewHolder.tvDate.Text = model.Date;
                viewHolder.tvTime.Text = model.Time;
                // Setting Checked during binding can fire CheckedChange, which only writes the
                // same Active value back to this model.
                viewHolder.switchSelect.Checked = model.Active;
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        public override int ItemCount => freeTimes.Count;

        public class FreeTimeViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvTitle;
            internal WelnenexTextView tvDate;
            internal WelnenexTextView tvTime;
            internal SwitchCompat switchSelect;

            public FreeTimeViewHolder(FreeTimeAdapter adapter, View itemView) : base(itemView)
            {
                try
                {
                    tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tv_title);
                    tvDate = itemView.FindViewById<WelnenexTextView>(Resource.Id.tv_date);
                    tvTime = itemView.FindViewById<WelnenexTextView>(Resource.Id.tv_time);

                    switchSelect = itemView.FindViewById<SwitchCompat>(Resource.Id.switch_select);
                    // Handlers are attached once per holder and find the row through the tag, so
                    // they stay correct when RecyclerView rebinds the holder to another position.
                    switchSelect.CheckedChange += (a, e) =>
                    {
                        try
                        {
                            // If the tag cannot give a valid index, the list access throws and the
                            // empty catch drops it, leaving every model unchanged.
                            var index = itemView.Tag.ToInt(-1);
                            adapter.freeTimes[index].Active = switchSelect.Checked;
                        }
                        catch
                        {
                        }
                    };
                    // A tap anywhere on the row toggles the switch. That assignment fires
                    // CheckedChange, and Active is then set again explicitly to the same value.
                    itemView.Click += (a, e) =>
                    {
                        try
                        {
                            var index = itemView.Tag.ToInt(-1);
                            switchSelect.Checked = !switchSelect.Checked;
                            adapter.freeTimes[index].Active = switchSelect.Checked;
                        }
                        catch
                        {
                        }
                    };
                }
                catch (Java.Lang.Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
                catch (System.Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
            }
        }
    }
}
