/*
 * Binds a list of answer file names or paths to rows that show a file-type icon, reusing the
 * homework row layout. An empty or null entry hides the icon. Otherwise the extension from
 * Path.GetExtension, without its dot, picks the icon. The row position is kept in the item view's
 * Tag, and the click handler uses it to raise ItemClick with the string entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using ImageView = Android.Widget.ImageView;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    class PracticeAnswerAdapter : RecyclerView.Adapter
    {
        #region / //----------------------  ATTRIBUTES  ----------------------
        /// <summary>
        /// Each entry is a file name or path string. Null and empty entries are allowed and are
        /// shown without an icon.
        /// </summary>
        public List<string> Items;

        #endregion

        #region / //----------------------  EVENTS  ----------------------

        public event Action<string> ItemClick;

        #endregion

        #region / //----------------------  PROPERTIES  ----------------------
        public override int ItemCount => Items.Count;
        #endregion

        #region / //----------------------  CONSTRUCTORS  ----------------------

        public PracticeAnswerAdapter(Context context, List<string> data)
        {
            Items = data;
            
        }

        #endregion

        #region / //----------------------  METHODS  ----------------------

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as PracticeAnswerViewHolder;
            var item = Items[position];
            holder.ItemView.Tag = position;

            // The early return skips the icon lookup. Path.GetExtension of an empty entry would
            // give nothing to match anyway.
            if (string.IsNullOrEmpty(item))
            {
                vh.ivFile.Visibility = ViewStates.Gone;
                return;
            }

            // Restored here because a recycled holder may have been hidden by an empty entry it
            // showed earlier.
            vh.ivFile.Visibility = ViewStates.Visible;

            // GetExtension uses the last dot and keeps it. "answer.v2.JPG" gives ".JPG", the dot
            // sits at index 0, and the substring from 1 is "JPG", which lowercases to "jpg". A
            // name without an extension gives "", IndexOf returns -1, and Substring(0) stays "",
            // so the icon is cleared.
            var extension = Path.GetExtension(item);
            var format = extension.Trim().Substring(extension.Trim().IndexOf(".", StringComparison.Ordinal) + 1);
            
            SetIconImageFile(holder, format);
            
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Uses the same row layout as the homework list, which must contain an ivFile view.
            var v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.homework_list_row, parent, false);
            var view = new PracticeAnswerViewHolder(this, v);
            return view;
        }

        /// <summary>
        /// Only the suffixes listed, in any letter case, set an icon. Others clear the image.
        /// </summary>
        private void SetIconImageFile(RecyclerView.ViewHolder holder, string suffix)
        {
            var vh = holder as PracticeAnswerViewHolder;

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
                    // Clears any icon left from the row's previous item.
                    vh.ivFile.SetImageDrawable(null);
                    break;
            }
        }

        #endregion

        #region / //----------------------  VIEW HOLDER  ----------------------

        public class PracticeAnswerViewHolder : RecyclerView.ViewHolder
        {
             public ImageView ivFile { get; set; }


            public PracticeAnswerViewHolder(PracticeAnswerAdapter adapter,View itemview) : base(itemview)
            {
                ivFile = itemview.FindViewById<ImageView>(Resource.Id.ivFile);

                // The position is read from Tag when the click happens, so a rebound row reports
                // its current entry, including an empty string.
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
