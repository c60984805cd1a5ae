/*
 * Binds a list of level test time entries to RecyclerView rows, copying eight text fields from
 * each model into text views that the view holder looks up once when it is created. During
 * binding, the adapter stores each row's position in its item view's Tag. The click handler,
 * attached once per holder, reads that Tag back, takes the model at that index from the adapter's
 * list and raises OnItemClick with it. When the saved language preference is "fa", the cost label
 * is also given a right-side tag background.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models.OnlineRegister;
using System.Collections.Generic;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Student.Adapters.OnlineRegister
{

    internal class LevelTestTimesAdapter : RecyclerView.Adapter
    {
        private bool hasLevelTest;
        private Android.Content.Context context;
        /// <summary>
        /// The constructor replaces this empty list with the caller's list reference, so later
        /// changes the caller makes to that list are what ItemCount and binding read.
        /// </summary>
        private List<LevelTestTimesModel> Model = new List<LevelTestTimesModel>();
        private LayoutInflater inflater;
        public LevelTestTimesAdapter(Android.Content.Context context, List<LevelTestTimesModel> model, bool hasLevelTest)
        {
            this.hasLevelTest = hasLevelTest;
            this.context = context;
            inflater = LayoutInflater.From(context);
            Model = model;
        }



        public override int ItemCount
        {
            get
            {
                // LINQ Count() on a List returns the list's own Count, so this is the number of
                // rows.
                return Model.Count();
            }
        }

        /// <summary>
        /// Raised from the view holder's click handler with the model at the clicked row's current
        /// position.
        /// </summary>
        public event OnClickEvent OnItemClick;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            LevelTestTimesViewHolder view_holder = holder as LevelTestTimesViewHolder;
            var get_current_mode = Model[position];
            view_holder.Title.Text = get_current_mode.Title;
            view_holder.Date.Text = get_current_mode.Date;
            view_holder.Time.Text = get_current_mode.Time;
            view_holder.Type.Text = get_current_mode.Type;
            view_holder.Language.Text = get_current_mode.Language;
            view_holder.Location.Text = get_current_mode.Location;
            view_holder.AgeRenge.Text = get_current_mode.AgeRenge;
            view_holder.Cost.Text = get_current_mode.Cost;
            // The click handler is attached once per holder, but holders are reused for other
            // rows, so the current position is read from this Tag at click time.
            view_holder.ItemView.Tag = position;

            // for persian
            if (PreferencesManager.Language == "fa")
            {
                // There is no branch for other languages, so the cost view otherwise keeps the
                // background that the layout gives it.
                view_holder.Cost.SetBackgroundResource(Resource.Drawable.ic_tag2_right_red);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Passing parent with attachToRoot false lets the row use the parent's layout params
            // while RecyclerView adds the view itself.
            var itemView = inflater.Inflate(Resource.Layout.item_level_test_times, parent, false);
            var Viewholder = new LevelTestTimesViewHolder(this,itemView);
            return Viewholder;
        }

        public delegate void OnClickEvent(LevelTestTimesModel SelectedItem);
        class LevelTestTimesViewHolder : RecyclerView.ViewHolder
        {
            public TextView Title;
            public TextView Date;
            public TextView Time;
            public TextView Type;
            public TextView Language;
            public TextView AgeRenge;
            public TextView Location;
            public TextView Cost;
            /// <summary>
            /// The adapter is passed in so the click lambda can reach its list and its OnItemClick
            /// event.
            /// </summary>
            public LevelTestTimesViewHolder(LevelTestTimesAdapter adapter,View itemView) : base(itemView)
            {
                Title = itemView.FindViewById<TextView>(Resource.Id.tvTitle);
                Date = itemView.FindViewById<TextView>(Resource.Id.tvDate);
                Time = itemView.FindViewById<TextView>(Resource.Id.tvTime);
                Type = itemView.FindViewById<TextView>(Resource.Id.tvType);
                Language = itemView.FindViewById<TextView>(Resource.Id.tvLanguage);
                AgeRenge = itemView.FindViewById<TextView>(Resource.Id.tvAge);
                Location = itemView.FindViewById<TextView>(Resource.Id.tvLocation);
                Cost = itemView.FindViewById<TextView>(Resource.Id.tvCost);

                itemView.Click += (a, c) =>
                {
                    // Converts the Tag set in OnBindViewHolder back to the row index and looks up
                    // the model in the adapter's list at click time.
                    adapter.OnItemClick(adapter.Model[itemView.Tag.ToInt()]);
                };
            }
        }
    }
}
