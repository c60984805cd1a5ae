/*
 * Shows each student's result from a past class as a row with name, latency and absence counts, an
 * optional score badge, and the student's picture. The row's Status picks one of three colour
 * sets, which are applied to the divider line, the picture border, the score background and the
 * hat background. The three colours are resolved from resources once in the constructor and reused
 * for every row. Rows have no click handling, and binding errors are logged instead of thrown.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Refractored.Controls;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class EducationalHistoryDetailsAdapter : RecyclerView.Adapter
	{
		private Context context;
		private List<EducationalHistoryDetailsModel> students;
		private LayoutInflater inflater;
		/// <summary>
		/// These are resolved once here so binding does not look up resources for every row. If the
		/// constructor fails before these lines, they stay at Color's default value.
		/// </summary>
		private Color colorPassHigh;
		private Color colorConHigh;
		private Color colorFailHigh;

		public EducationalHistoryDetailsAdapter(Context context, List<EducationalHistoryDetailsModel> students)
		{
			try
			{
				this.context = context;
				this.students = students;
				inflater = LayoutInflater.From(context);
				this.colorPassHigh = new Color(ContextCompat.GetColor(context, Resource.Color.green_sea_light));
				this.colorConHigh = new Color(ContextCompat.GetColor(context, Resource.Color.Yellow));
				this.colorFailHigh = new Color(ContextCompat.GetColor(context, Resource.Color.Mandy));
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

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
			View view = inflater.Inflate(Resource.Layout.row_student_score, parent, false);
			var vh = new EducationalHistoryDetailsViewHolder(this, view);
			return vh;
		}


		public class EducationalHistoryDetailsViewHolder : RecyclerView.ViewHolder
		{
			internal WelnenexTextView tvName;
			internal WelnenexTextView tvLatency;
			internal WelnenexTextView tvAbsence;
			internal CircleImageView ivUser;
			internal View line;
			internal ImageView ivHat;
			internal TextView tvScore;
			internal RelativeLayout rlHat;

			public EducationalHistoryDetailsViewHolder(EducationalHistoryDetailsAdapter educationalHistoryDetailsAdapter, View itemView) : base(itemView)
			{
				try
				{
					tvName = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvName);
					tvLatency = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvLatency);
					tvAbsence = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvAbsence);
					ivUser = itemView.FindViewById<CircleImageView>(Resource.Id.ivUser);
					line = itemView.FindViewById(Resource.Id.line);
					tvScore = itemView.FindViewById<TextView>(Resource.Id.tvScore);
					ivHat = itemView.FindViewById<ImageView>(Resource.Id.ivHat);
					rlHat = itemView.FindViewById<RelativeLayout>(Resource.Id.rlHat);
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
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			try
			{
				var viewHolder = holder as EducationalHistoryDetailsViewHolder;
				EducationalHistoryDetailsModel model = students[position];

				// Student must be non-null; otherwise the exception is logged and the rest of this
				// row stays unbound.
				viewHolder.tvName.Text = model.Student.FullName;
				viewHolder.tvLatency.Text = context.GetString(Resource.String.LatencyCount) + " : " + model.LatencyCount.ToString();
				viewHolder.tvAbsence.Text = context.GetString(Resource.String.AbsenceCount) + " : " + model.AbsenceCount.ToString();
			
                // A null ScoreText hides the whole hat container, while an empty string still
                // shows it. Both branches set Visibility because holders are recycled between rows
                // with and without a score.
                if (model.ScoreText != null)
                {
					viewHolder.tvScore.Text = model.ScoreText;
					viewHolder.rlHat.Visibility = ViewStates.Visible;
				}
				else
				{
					viewHolder.rlHat.Visibility = ViewStates.Gone;
				}

				Utils.SetUserPicture(viewHolder.ivUser, model.Student);
				// PASS uses the green set and ConPASS the yellow set. Every other Status value
				// falls through to the fail set, so each bind overwrites all four backgrounds and
				// no colours carry over from a previous row.
				if (model.Status == ScoreGradesModel.Grades.PASS)
				{
					viewHolder.line.SetBackgroundColor(colorPassHigh);
					// The Color is converted to its packed ARGB int because BorderColor takes an
					// int.
					viewHolder.ivUser.BorderColor = (int)colorPassHigh;
					viewHolder.tvScore.SetBackgroundResource(Resource.Drawable.btn_icon_green);
					viewHolder.ivHat.SetBackgroundResource(Resource.Drawable.btn_icon_deep_green);
				}
				else if (model.Status == ScoreGradesModel.Grades.ConPASS)
				{
					viewHolder.line.SetBackgroundColor(colorConHigh);
					viewHolder.ivUser.BorderColor = (int)colorConHigh;
					viewHolder.tvScore.SetBackgroundResource(Resource.Drawable.btn_icon_daisies);
					viewHolder.ivHat.SetBackgroundResource(Resource.Drawable.btn_icon_dark_daisies);
				}
				else
				{
					viewHolder.line.SetBackgroundColor(colorFailHigh);
					viewHolder.ivUser.BorderColor = (int)colorFailHigh;
					viewHolder.tvScore.SetBackgroundResource(Resource.Drawable.btn_icon_bitter_sweet);
					viewHolder.ivHat.SetBackgroundResource(Resource.Drawable.btn_icon_dark_bitter_sweet);
				}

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
        /// Read from the list given at construction, so changes to that list are seen on the next
        /// layout.
        /// </summary>
        public override int ItemCount => students.Count;
	}
}
