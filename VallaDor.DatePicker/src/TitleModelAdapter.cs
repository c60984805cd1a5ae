/*
 * Backs the year list the dialog shows when its year is tapped. Each row shows a TitleModel's
 * Title, and a tap raises OnItemClick with that row's model.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace VallaDor.DatePicker
{

	class TitleModel
	{
		public string Title { get; set; }
		public string Tag { get; set; }
	}

	class TitleModelAdapter : RecyclerView.Adapter
	{

		private Android.Content.Context context;
		public List<TitleModel> dates;

		public TitleModelAdapter(Android.Content.Context context, List<TitleModel> dates)
		{
			this.context = context;
			this.dates = dates;
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			
			var view = LayoutInflater.From(context).Inflate(Resource.Layout.vallador_date_picker_item_title, parent, false);
			var vh = new MyViewHolder(this, view);
			return vh;

		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var vh = holder as MyViewHolder;
			vh.itemTitle.Text = dates[position].Title;


		}
		public delegate void OnClickEvent(TitleModel model);
		public event OnClickEvent OnItemClick;

		public override int ItemCount => dates.Count;


		public class MyViewHolder : RecyclerView.ViewHolder
		{
			public TextView itemTitle;

			public MyViewHolder(TitleModelAdapter adapter, View itemView) : base(itemView)
			{
				itemTitle = itemView.FindViewById<TextView>(Resource.Id.txt_item_title);

				itemView.Click += (object sender, System.EventArgs e) =>
				{
					// AdapterPosition is -1 when the holder is no longer tied to an item, so taps
					// at that point, or past the list's end, are dropped.
					if (AdapterPosition < 0 || AdapterPosition >= adapter.dates.Count)
						return;
					var moduleTitle = adapter.dates[AdapterPosition];
					// The handler receives the model itself, with Tag set to the row's Title.
					moduleTitle.Tag = moduleTitle.Title;
					adapter.OnItemClick?.Invoke(moduleTitle);
				};

			}

			
		}
	}
}
