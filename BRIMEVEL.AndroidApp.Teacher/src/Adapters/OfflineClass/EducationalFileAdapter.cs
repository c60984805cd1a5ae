/*
 * Lists a session's files, showing each name, a seen mark and an icon chosen from the text after
 * the name's first dot. OnBindViewHolder stores the position in the row's Tag, and the holder's
 * click handler reads it back to raise ItemClick with that file.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters.OfflineClass
{
    /// <summary>
    /// Adapter for a session's file rows; ItemClick reports the tapped file.
    /// </summary>
    class EducationalFileAdapter : RecyclerView.Adapter
    {
        #region / //----------------------  ATTRIBUTES  ----------------------
        /// <summary>
        /// Must not be null, since ItemCount reads Items.Count directly.
        /// </summary>
        public List<TermOfSessionFileModel> Items;

        #endregion

        #region / //----------------------  EVENTS  ----------------------

        /// <summary>
        /// Raised with the tapped file after its row shows the seen mark.
        /// </summary>
        public event Action<TermOfSessionFileModel> ItemClick;

        #endregion

        #region / //----------------------  PROPERTIES  ----------------------
        public override int ItemCount => Items.Count;
        #endregion

        #region / //----------------------  CONSTRUCTORS  ----------------------

        public EducationalFileAdapter(Context context, List<TermOfSessionFileModel> data)
        {
            Items = data;
        }

        #endregion

        #region / //----------------------  METHODS  ----------------------

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            
            var vh = holder as EducationalFileViewHolder;
            var item = Items[position];
            // The click handler reads this position back to find the item.
            holder.ItemView.Tag = position;

            vh.tvFile.Text = item.FileName;

            // Both branches set visibility because holders are reused between rows.
            if (item.HasVisit)
                vh.ivSeen.Visibility = ViewStates.Visible;
            else
                vh.ivSeen.Visibility = ViewStates.Gone;
            
            // The suffix is everything after the first dot of the trimmed name. " Notes.PDF "
            // gives "PDF", which shows the pdf icon. "a.b.mp3" gives "b.mp3", which matches
            // nothing and clears the icon. A name with no dot gives the whole name, since IndexOf
            // returns -1.
            string format = item.FileName.Trim().Substring(item.FileName.Trim().IndexOf(".") + 1);
            SetIconImageFile(holder, format);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.educationalfile_list_row, parent, false);
            var view = new EducationalFileViewHolder(this, v);
            return view;
        }

        /// <summary>
        /// Matching ignores letter case, so "PDF" matches "pdf". An unmatched suffix clears the
        /// icon on the view.
        /// </summary>
        private void SetIconImageFile(RecyclerView.ViewHolder holder, string suffix)
        {
            var vh = holder as EducationalFileViewHolder;

            // jpg and png share the image icon, and mp3 and avi share the sound icon.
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
                    // Clearing keeps a reused holder from showing the previous row's icon.
                    vh.ivFile.SetImageDrawable(null);
                    break;
            }
        }

        #endregion

        #region / //----------------------  VIEW HOLDER  ----------------------

        /// <summary>
        /// Holds the row's name text, file icon and seen mark.
        /// </summary>
        public class EducationalFileViewHolder : RecyclerView.ViewHolder
        {
            public WelnenexTextView tvFile { get; set; }
            public ImageView ivFile { get; set; }
            public ImageView ivSeen { get; set; }

            public EducationalFileViewHolder(EducationalFileAdapter adapter,View itemview) : base(itemview)
            {
                tvFile = itemview.FindViewById<WelnenexTextView>(Resource.Id.tvFile);
                ivFile = itemview.FindViewById<ImageView>(Resource.Id.ivFile);
                ivSeen = itemview.FindViewById<ImageView>(Resource.Id.ivSeen);

                // Only the view's seen mark changes here, and the item is left as it is. The next
                // bind shows the mark again from item.HasVisit.
                itemview.Click += (sender, e) =>
                {
                    ivSeen.Visibility = ViewStates.Visible;
                    // The position is the one stored in the Tag when the row was last bound.
                    var position = (int) ItemView.Tag;
                    var item = adapter.Items[position];
                    adapter.ItemClick?.Invoke(item);
                };
           }
        }
        #endregion
    }
}
