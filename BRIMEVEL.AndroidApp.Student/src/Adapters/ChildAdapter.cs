/*
 * Shows a list of child models in a RecyclerView and reports which one the user taps. Each row
 * shows the child's full name and picture, plus a marker that is visible only when IsLogin is
 * true. OnBindViewHolder stores the row position in the item view's Tag. The click handler set up
 * in ChildViewHolder reads that position back and looks up the model in the adapter's Children
 * list, then raises OnChildClick.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models.Parent;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Refractored.Controls;
using System.Collections.Generic;
using static BRIMEVEL.AndroidApp.Student.Adapters.TitleValueAdapter;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class ChildAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Subscribers receive the ChildModel of the tapped row, taken from Children at the
        /// position bound last.
        /// </summary>
        public delegate void ChildClickHandler(ChildModel model);
        public event ChildClickHandler OnChildClick;

        private readonly Context context;
        private readonly LayoutInflater inflater;
        /// <summary>
        /// Holds the caller's list by reference, not a copy. Positions passed in by the
        /// RecyclerView and the positions stored in Tag both index this list, so the caller must
        /// notify the adapter whenever it changes the list.
        /// </summary>
        protected List<ChildModel> Children;

        public ChildAdapter(Context context, List<ChildModel> children)
           
        {
            this.context = context;

            Children = children;

            this.inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = this.inflater.Inflate(Resource.Layout.child_row_item, parent, false);

            var viewHolder = new ChildViewHolder(this, itemView);

            return viewHolder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is ChildViewHolder viewHolder)
            {
                var item = Children[position];

                // The click handler is attached once per holder, not once per bind. A recycled
                // holder therefore depends on this Tag being refreshed here to resolve the right
                // child.
                viewHolder.ItemView.Tag = position;

                viewHolder.tvTitle.Text = item.FullName;

                viewHolder.ivSelected.Visibility = item.IsLogin ? ViewStates.Visible : ViewStates.Gone;

                // The picture is loaded through Utils.SetUserPicture, which receives the whole
                // model rather than a URL.
                Utils.SetUserPicture(viewHolder.ivUser, item);
            }
        }

        public override int ItemCount
        {
            get { return Children.Count; }
        }

        public class ChildViewHolder : RecyclerView.ViewHolder
        {
            public WelnenexTextView tvTitle;
            public _BaseCircleImageView ivUser;
            public ImageView ivSelected;

            public ChildViewHolder(ChildAdapter adapter, View itemView) : base(itemView)
            {
                this.tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvChildTitle);
                this.ivUser = itemView.FindViewById<_BaseCircleImageView>(Resource.Id.ivUser);
                this.ivSelected = itemView.FindViewById<ImageView>(Resource.Id.ivSelected);

                // The position is read from Tag at click time, not captured when the holder is
                // created, so taps follow whatever row the holder was last bound to.
                itemView.Click += (s, e) =>
                {
                    var model = adapter.Children[(int)(itemView.Tag)];

                    adapter.OnChildClick?.Invoke(model);
                };
            }
        }
    }
}
