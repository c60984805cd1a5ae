/*
 * Lists past classes as rows showing class title, end date, course title and student count, with
 * backgrounds that alternate by position parity. The context passed in must implement the nested
 * IEducationalHistoryAdapter. A row click reads the position that binding stored in the row's Tag
 * and hands that model to the context. If the context does not implement the interface, the
 * constructor's throw is caught and logged right away, so the listener stays null and later clicks
 * fail inside the click handler's own try and are only logged.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Refractored.Controls;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class EducationalHistoryAdapter : RecyclerView.Adapter
	{
		private Context context;
		private List<EducationalHistoryModel> educationalHistories;
		private LayoutInflater inflater;
		/// <summary>
		/// Holds the context itself, cast to the callback interface.
		/// </summary>
		private IEducationalHistoryAdapter iEducationalHistoryAdapter;

		public EducationalHistoryAdapter(Context context, List<EducationalHistoryModel> educationalHistories)
        {
			try
            {
				this.context = context;
				this.educationalHistories = educationalHistories;
				inflater = LayoutInflater.From(context);
				// The context, list and inflater are assigned before this check, so rows can still
				// be built when the check fails.
				if (context is IEducationalHistoryAdapter)
                {
					this.iEducationalHistoryAdapter = (IEducationalHistoryAdapter)context;
				}
                else
                {
					// This is caught by the catch clauses just below and logged, so construction
					// does not fail for the caller.
					throw new Java.Lang.RuntimeException("context is not instance of IEducationalHistoryAdapter");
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

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
			View view = inflater.Inflate(Resource.Layout.row_educational_history, parent, false);
			var vh = new EducationalHistoryViewHolder(this, view);
			return vh;
		}


		public class EducationalHistoryViewHolder : RecyclerView.ViewHolder
		{
			internal WelnenexTextView tvTitle;
			internal WelnenexTextView tvDate;
			internal WelnenexTextView tvCourse;
			internal WelnenexTextView tvCount;
		
			public EducationalHistoryViewHolder(EducationalHistoryAdapter educationalHistoryAdapter, View itemView) : base(itemView)
			{
				try
				{
					tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
					tvCourse = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvCourse);
					tvCount = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvCount);
					tvDate = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvDate);
					// The handler is wired once per holder and resolves the row on each click,
					// which keeps it correct after recycling.
					itemView.Click += (s, e) =>
					{
						try
						{
							var view = s as View;
							// Tag holds the position set in OnBindViewHolder. Without that bind
							// the cast fails, and the failure is logged by the catch below.
							int position = (int)view.Tag;
							educationalHistoryAdapter.iEducationalHistoryAdapter.OnClickEducationalHistory(educationalHistoryAdapter.educationalHistories[position]);
						}
						catch (Java.Lang.Exception ex)
						{
							ErrorManager.AddLog(ex, "");
						}
						catch (Exception ex)
						{
							ErrorManager.AddLog(ex, "");
						}
					};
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
				var viewHolder = holder as EducationalHistoryViewHolder;
				EducationalHistoryModel model = educationalHistories[position];

				viewHolder.tvTitle.Text = model.ClassTitle;
				viewHolder.tvDate.Text = model.EndDate;
				viewHolder.tvCourse.Text = model.CourseTitle;
				viewHolder.tvCount.Text = model.StudentsCount.ToString();
				// The fonts are set again on every bind, so a recycled view cannot keep a
				// different typeface.
				viewHolder.tvCourse.Typeface = FontSystem.Get_iran_sans(context);
				viewHolder.tvCount.Typeface = FontSystem.Get_iran_sans(context);
				viewHolder.ItemView.Tag = position;
				// Even positions (0, 2, …) get the white background and odd ones get lavender.
				// Both branches set a background, so recycled views never keep their old parity.
				if (position % 2 == 0)
				{
					viewHolder.ItemView.SetBackgroundResource(Resource.Drawable.edt_white_left);
				}
				else
				{
					viewHolder.ItemView.SetBackgroundResource(Resource.Drawable.edt_lavender_blue);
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
       
        public override int ItemCount => educationalHistories.Count;

	

		/// <summary>
		/// Implemented by the context given to the constructor, and it receives the model of the
		/// clicked row.
		/// </summary>
		public interface IEducationalHistoryAdapter
		{
			void OnClickEducationalHistory(EducationalHistoryModel model);
		}
	}
}
