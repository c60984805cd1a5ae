/*
 * Shows a list of ItemValueModel entries, one row per item, with the item's Title and Value
 * written into two text views. OnCreateViewHolder inflates item_class_home_student_items and looks
 * up the two views once per holder, and OnBindViewHolder fills them by position. The adapter keeps
 * the list object passed to its constructor, not a copy, so ItemCount always reads that list's
 * current count. Errors during view lookup or binding are passed to ErrorManager.AddLog instead of
 * being thrown.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    /// <summary>
    /// Read-only list of title/value pairs for one student.
    /// </summary>
    internal class ClassHomeStudentItemsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Indexed directly by the bind position, so this list and ItemCount must agree at every
        /// bind.
        /// </summary>
        private List<ItemValueModel> items;
        private LayoutInflater inflater;

        /// <summary>
        /// The context is used only to create the inflater and is not stored.
        /// </summary>
        public ClassHomeStudentItemsAdapter(Context context, List<ItemValueModel> items)
        {
            this.items = items;
            inflater = LayoutInflater.From(context);
        }

        public class ClassHomeStudentItemsViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvTitle;
            internal WelnenexTextView tvValue;

            public ClassHomeStudentItemsViewHolder(ClassHomeStudentItemsAdapter adapter, View itemView) : base(itemView)
            {
                // A failed lookup is only logged, so the fields may stay null and binding will
                // then fail.
                try
                {
                    tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                    tvValue = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvValue);
                }
                catch (Java.Lang.Exception ex)
                {
                    ErrorManager.AddLog(ex, "");
                }
                catch (System.Exception ex)
                {
                    ErrorManager.AddLog(ex, "");
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Passing false lets RecyclerView attach the row itself, while the parent still
            // supplies the layout parameters.
            View v = inflater.Inflate(Resource.Layout.item_class_home_student_items, parent, false);
            ClassHomeStudentItemsViewHolder vh = new ClassHomeStudentItemsViewHolder(this, v);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Any error here is logged and the row is left partly bound, so one bad item never
            // crashes the list.
            try
            {
                var viewHolder = holder as ClassHomeStudentItemsViewHolder;
                ItemValueModel item = items[position];

                viewHolder.tvTitle.Text = item.Title;
                viewHolder.tvValue.Text = item.Value;

                viewHolder.ItemView.Tag = position;
                viewHolder.ItemView.SetBackgroundResource(Resource.Drawable.shape_2dp_white);
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex, "");
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex, "");
            }
        }

        /// <summary>
        /// A null list throws here, because the count is read without a check.
        /// </summary>
        public override int ItemCount => items.Count;
    }
}
