/*
 * Shows stored Tbl_Error log records in a RecyclerView, one error_item row per record, with the
 * class name, the message and the date. The caller owns the list, and the adapter only reads it.
 * The holder looks up its text views once, and each bind fills them from the record at that
 * position. Binding failures are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Java.Interop;
using Java.Lang;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using Color = Android.Graphics.Color;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class LoggerManageAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Read by position in OnBindViewHolder and by ItemCount, so the caller must notify the
        /// adapter after changing it.
        /// </summary>
        private List<Tbl_Error> errors;
        private LayoutInflater inflater;
        private Color white;
        private Color primary;
        private Color accent;

        public LoggerManageAdapter(Context context, List<Tbl_Error> errors)
        {
            this.errors = errors;
            inflater = LayoutInflater.From(context);
            white =Color.White;
            // Theme colors are resolved from resources once, in the constructor, not on every
            // bind.
            primary = new Color(ContextCompat.GetColor(context, Resource.Color.colorPrimary));
            accent = new Color(ContextCompat.GetColor(context, Resource.Color.colorAccent));
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = inflater.Inflate(Resource.Layout.error_item, parent, false);
            var viewHolder = new LoggerManageViewHolder(this, itemView);
            return viewHolder;
        }

        /// <summary>
        /// Any exception while binding a row is logged through ErrorManager, and that row keeps
        /// whatever text it had.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var viewHolder = holder as LoggerManageViewHolder;

                var logger = errors[position];
                viewHolder.ItemView.Tag = position;

                viewHolder.tvTitle.Text = logger.ClassName;
                // The method name goes on a new line only when present. For example, Text
                // "Timeout" with MethodName "Load" shows "Timeout\r\nMethodName:Load", while an
                // empty MethodName shows just "Timeout".
                viewHolder.tvText.Text = logger.Text+(string.IsNullOrEmpty(logger.MethodName)?"":"\r\nMethodName:"+logger.MethodName);
                // The date is shown with its default ToString formatting.
                viewHolder.tvDate.Text = logger.Date.ToString();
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

        public override int ItemCount => errors.Count;

        public class LoggerManageViewHolder : RecyclerView.ViewHolder
        {
            internal TextView tvTitle;
            internal TextView tvText;
            internal TextView tvSender;
            internal TextView tvDate;

            /// <summary>
            /// Looks up the row's four text views once. If a lookup throws, the error is logged and
            /// the remaining fields stay null.
            /// </summary>
            public LoggerManageViewHolder(LoggerManageAdapter adapter, View itemView) : base(itemView)
            {
                try
                {
                    tvTitle = itemView.FindViewById<TextView>(Resource.Id.tv_title);
                    tvText = itemView.FindViewById<TextView>(Resource.Id.tv_text);
                    tvSender = itemView.FindViewById<TextView>(Resource.Id.tv_sender);
                    tvDate = itemView.FindViewById<TextView>(Resource.Id.tv_date);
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
