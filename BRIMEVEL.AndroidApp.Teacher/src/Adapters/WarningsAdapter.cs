/*
 * Displays warning models as rows with a title and text, and colours each row by the model's
 * Status. Status 1 uses the Blue colour resource, 2 orange and 3 red, applied alike to the icon,
 * the title and the row's root layout. Errors while binding or finding views are logged through
 * ErrorManager.AddLog and not rethrown.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.IO;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class WarningsAdapter : RecyclerView.Adapter
    {
        Context context;
        List<WarningModel> warnings;
        LayoutInflater inflater;
        /// <summary>
        /// Resolved once from the Blue colour resource and used for every status 1 row.
        /// </summary>
        Color colorNormal;

        public WarningsAdapter(Context context, List<WarningModel> warnings)
        {
            this.context = context;
            this.warnings = warnings;
            inflater = LayoutInflater.From(context);
            colorNormal = new Color(AndroidX.Core.Content.ContextCompat.GetColor(context, Resource.Color.Blue));
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var v = inflater.Inflate(Resource.Layout.RecyclerTeacherWarnings, parent, false);
            WarningsViewHolder viewHolder = new WarningsViewHolder(this, v);
            return viewHolder;
        }

        /// <summary>
        /// Text and title are set before the colour, so every row shows its text. For any Status
        /// other than 1, 2 or 3 no colour is applied, and a recycled row keeps the colour of the
        /// warning it showed before.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                WarningsViewHolder viewHolder = holder as WarningsViewHolder;
                WarningModel model = warnings[position];
                viewHolder.tvWarning.Text = model.WarningText;
                viewHolder.tvTitle.Text = model.Title;
                if (model.Status == 1)
                {
                    viewHolder.ivWarning.SetBackgroundColor(colorNormal);
                    viewHolder.tvTitle.SetBackgroundColor(colorNormal);
                    viewHolder.rlMain.SetBackgroundColor(colorNormal);
                }
                else if (model.Status == 2)
                {
                    viewHolder.ivWarning.SetBackgroundColor(Color.Orange);
                    viewHolder.tvTitle.SetBackgroundColor(Color.Orange);
                    viewHolder.rlMain.SetBackgroundColor(Color.Orange);
                }
                else if (model.Status == 3)
                {
                    viewHolder.ivWarning.SetBackgroundColor(Color.Red);
                    viewHolder.tvTitle.SetBackgroundColor(Color.Red);
                    viewHolder.rlMain.SetBackgroundColor(Color.Red);
                }
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }
        public override int ItemCount => warnings.Count;
        /// <summary>
        /// Looks up the title, text, icon and root layout of the RecyclerTeacherWarnings row once,
        /// when the holder is created, so binding only assigns values.
        /// </summary>
        public class WarningsViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvTitle, tvWarning;
            internal ImageView ivWarning;
            internal RelativeLayout rlMain;
            public WarningsViewHolder(WarningsAdapter warningsAdapter, View itemView) : base(itemView)
            {
                try
                {
                    tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                    tvWarning = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvWarning);
                    ivWarning = itemView.FindViewById<ImageView>(Resource.Id.ivWarning);
                    rlMain = itemView.FindViewById<RelativeLayout>(Resource.Id.rlMain);
                }
                catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                catch (Exception ex) { ErrorManager.AddLog(ex); }
            }
        }
    }
}
