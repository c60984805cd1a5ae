/*
 * Binds a list of current classes to RecyclerView rows that show title and id, start and end
 * dates, three counts and the user's picture. Binding stores the row position in the row's Tag,
 * and the click handlers wired once per view holder read that Tag back to find the model in the
 * adapter's list. Taps on a count's container show a toast with that count, and a tap on the rest
 * of the row raises OnCurrentClassClick with the model. Exceptions from holder setup and binding
 * are logged through ErrorManager and are not rethrown.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Refractored.Controls;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    internal class CurrentClassAdapter : RecyclerView.Adapter
	{
		public delegate void CurrentClassEvent(CurrentClassModel model);
		/// <summary>
		/// Raised with the tapped row's model. It is invoked with ?. so the adapter works with no
		/// subscriber.
		/// </summary>
		public event CurrentClassEvent OnCurrentClassClick;

		private Context context;
		private List<CurrentClassModel> classes;
		private LayoutInflater inflater;
		/// <summary>
		/// Keeps a reference to the caller's list, not a copy. Changes to that list are seen by
		/// ItemCount and the click handlers, so the RecyclerView has to be notified for rows to
		/// stay in step.
		/// </summary>
		public CurrentClassAdapter(Context context, List<CurrentClassModel> classes)
        {
			this.context = context;
			this.classes = classes;
			inflater = LayoutInflater.From(context);
		}

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
			View view = inflater.Inflate(Resource.Layout.row_current_class, parent, false);
			var vh = new CurrentClassViewHolder(this, view);
			return vh;
		}

		public class CurrentClassViewHolder : RecyclerView.ViewHolder
		{
			internal WelnenexTextView tvClassTitle;
			internal WelnenexTextView tvStartDate;
			internal WelnenexTextView tvEndDate;
			internal CircleImageView ivUser;
			internal TextView tvSessionCount;
			internal TextView tvNotRollcallCount;
			internal TextView tvNotClassScoreCount;

			/// <summary>
			/// Handlers are attached once per holder and look up the position at click time, so a
			/// recycled holder follows whichever row it is currently bound to.
			/// </summary>
			public CurrentClassViewHolder(CurrentClassAdapter adapter, View itemView) : base(itemView)
			{
				try
				{
					tvClassTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvClassTitle);
					tvStartDate = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvStartDate);
					tvEndDate = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvEndDate);
					tvSessionCount = itemView.FindViewById<TextView>(Resource.Id.tvSessionCount);
					tvNotRollcallCount = itemView.FindViewById<TextView>(Resource.Id.tvNotRollcallCount);
					tvNotClassScoreCount = itemView.FindViewById<TextView>(Resource.Id.tvNotClassScoreCount);
					ivUser = itemView.FindViewById<CircleImageView>(Resource.Id.ivUser);

					((View)tvSessionCount.Parent as ViewGroup).Click += (s, e) =>
					{
						// This handler sits on the parent layout of the session-count TextView, so
						// a tap anywhere in that container shows the toast.
						int position = Extentions.ToInt(itemView.Tag, -1);
						CurrentClassModel model = adapter.classes[position];
						Utils.ToastShow(adapter.context, $"{itemView.Context.GetString(Resource.String.NumberOfClasses)} : {model.SessionCount}", true);
					};

					((View)tvNotRollcallCount.Parent as ViewGroup).Click += (s, e) =>
					{
						int position = Extentions.ToInt(itemView.Tag, -1);
						CurrentClassModel model = adapter.classes[position];
						Utils.ToastShow(adapter.context, $"{itemView.Context.GetString(Resource.String.NotRollCallCount)} : {model.NotRollCallCount}", true);
					};

					((View)tvNotClassScoreCount.Parent as ViewGroup).Click += (s, e) =>
					{
						int position = Extentions.ToInt(itemView.Tag, -1);
						CurrentClassModel model = adapter.classes[position];
						Utils.ToastShow(adapter.context, $"{itemView.Context.GetString(Resource.String.NotClassScoreCount)} : {model.NotClassScoreCount}", true);
					};

					// Taps inside a count container go to that container's own listener, and the
					// remaining area of the row raises the adapter event.
					this.ItemView.Click += (s, e) =>
					{
						int index = Extentions.ToInt(itemView.Tag, -1);
						CurrentClassModel model = adapter.classes[index];
						adapter.OnCurrentClassClick?.Invoke(model);
					};
				}
				catch (Java.Lang.Exception ex)
				{
					// If a view lookup fails here, the later fields stay null and the failure is
					// logged again when OnBindViewHolder touches them.
					ErrorManager.AddLog(ex, "");
				}
				catch (Exception ex)
				{
					ErrorManager.AddLog(ex, "");
				}
			}
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			try
			{
				var viewHolder = holder as CurrentClassViewHolder;
				CurrentClassModel model = classes[position];
				// The click handlers read this Tag back, so it must be set on every bind or a
				// recycled row would report its old position.
				viewHolder.ItemView.Tag = position;
				// For example, title "Math" with id 12 shows as "Math - 12".
				viewHolder.tvClassTitle.Text = model.ClassTitle + " - " + model.ClassId;
				viewHolder.tvStartDate.Text = context.GetString(Resource.String.DateFormat) + " : " + model.StartDate.ToPersianNumberIfNeed();
				viewHolder.tvEndDate.Text = context.GetString(Resource.String.EndDate) + " : " + model.EndDate.ToPersianNumberIfNeed();
				viewHolder.tvSessionCount.Text = model.SessionCount.ToString().ToPersianNumberIfNeed();
				viewHolder.tvNotRollcallCount.Text = model.NotRollCallCount.ToString().ToPersianNumberIfNeed();
				viewHolder.tvNotClassScoreCount.Text = model.NotClassScoreCount.ToString().ToPersianNumberIfNeed();

				// The picture callback compares against this Tag to tell whether the view still
				// belongs to the same row.
				viewHolder.ivUser.Tag = position;
				// The model holds the target image view so SetBestUserPicture can reach it along
				// with the model's data.
				model.UserImageView = viewHolder.ivUser;
				Utils.SetBestUserPicture(model, (index)=> 
				{
					// The callback indexes the list with the index it is handed, not the captured
					// position, and falls back to the avatar drawable when the picture gives no
					// bitmap. The view captured at bind time is skipped if it now shows another row.
					if ((int)viewHolder.ivUser.Tag != index)
						return;
					using (Bitmap bitmap = classes[index].Picture.ToBitmap())
					{
						if (bitmap == null)
						{
							viewHolder.ivUser.SetImageResource(Resource.Drawable.avatar);
							return;
						}
						viewHolder.ivUser.SetImageBitmap(bitmap);
					}
				});
			}
			catch (Java.Lang.Exception ex)
			{
				ErrorManager.AddLog(ex, "");
			}
			catch (Exception ex)
			{
				ErrorManager.AddLog(ex, "");
			}
		}

		/// <summary>
		/// Read live from the shared list, so it follows any change the caller makes to it.
		/// </summary>
		public override int ItemCount =>classes.Count;
	}
}
