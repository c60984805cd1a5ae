/*
 * Binds homework session files to rows that show only a file-type icon, taken from the text after
 * the first dot of the trimmed file name. OnCreateViewHolder inflates the homework row and builds
 * a holder that finds the icon view and attaches a click handler. OnBindViewHolder stores the row
 * position in the item view's Tag and sets the icon. The click handler reads that Tag to pick the
 * item from Items and raises ItemClick with just the item.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Models;
using ImageView = Android.Widget.ImageView;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    class HomeworkAdapter : RecyclerView.Adapter
    {
        #region / //----------------------  ATTRIBUTES  ----------------------
        /// <summary>
        /// Holds the caller's list reference itself, and ItemCount reads it directly.
        /// </summary>
        public List<TermOfSessionFileModel> Items;

        #endregion

        #region / //----------------------  EVENTS  ----------------------

        public event Action<TermOfSessionFileModel> ItemClick;

        #endregion

        #region / //----------------------  PROPERTIES  ----------------------
        /// <summary>
        /// Reads Items on each call, so the count follows whatever the list holds at that moment.
        /// </summary>
        public override int ItemCount => Items.Count;
        #endregion

        #region / //----------------------  CONSTRUCTORS  ----------------------

        public HomeworkAdapter(Context context, List<TermOfSessionFileModel> data)
        {
            Items = data;
            
        }

        #endregion

        #region / //----------------------  METHODS  ----------------------

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = Items[position];
            // Rewritten on every bind because recycled rows move between positions, and the click
            // handler depends on this Tag being current.
            holder.ItemView.Tag = position;

            // The suffix is taken after the first dot. "Week 3.doc" becomes "doc" and gets the
            // word icon. "Homework.docx" becomes "docx", which falls to the default and clears the
            // icon. With no dot, IndexOf returns -1 and the whole trimmed name is passed on.
            string format = item.FileName.Trim().Substring(item.FileName.Trim().IndexOf(".") + 1);
            SetIconImageFile(holder, format);
            
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.homework_list_row, parent, false);
            var view = new HomeworkViewHolder(this, v);
            return view;
        }

        /// <summary>
        /// Only the suffixes listed, in any letter case, set an icon. Any other suffix clears the
        /// icon on the view.
        /// </summary>
        private void SetIconImageFile(RecyclerView.ViewHolder holder, string suffix)
        {
            var vh = holder as HomeworkViewHolder;

            switch (suffix.ToLowerInvariant())
            {
                case "mp3":
                    vh.ivFile.SetImageResource(Resource.Drawable.img_sound);
                    break;
                case "jpg":
                    vh.ivFile.SetImageResource(Resource.Drawable.img_image);
                    break;
                case "png":
                    vh.ivFile.SetImageResource(Resource.Drawable.img_image);
                    break;
                case "doc":
                    vh.ivFile.SetImageResource(Resource.Drawable.img_word);
                    break;
                case "avi":
                    vh.ivFile.SetImageResource(Resource.Drawable.img_sound);
                    break;
                case "pdf":
                    vh.ivFile.SetImageResource(Resource.Drawable.img_pdf);
                    break;
                case "mp4":
                    vh.ivFile.SetImageResource(Resource.Drawable.img_video);
                    break;
                default:
                    // Without this, a recycled row would keep the icon of its previous item.
                    vh.ivFile.SetImageDrawable(null);
                    break;
            }
        }

        #endregion

        #region / //----------------------  VIEW HOLDER  ----------------------

        public class HomeworkViewHolder : RecyclerView.ViewHolder
        {
             public ImageView ivFile { get; set; }


            public HomeworkViewHolder(HomeworkAdapter adapter,View itemview) : base(itemview)
            {
                ivFile = itemview.FindViewById<ImageView>(Resource.Id.ivFile);

                // Attached once when the holder is created. The position comes from Tag at click
                // time, so the handler stays correct after the row is rebound.
                itemview.Click += (sender, e) =>
                {
                    var item = adapter.Items[(int) ItemView.Tag];
                    adapter.ItemClick?.Invoke(item);
                };
            }
        }
        #endregion
    }
}
