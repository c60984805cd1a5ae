/*
 * Lists the students of a FinalScoreBaseModel with picture and name. Students whose average score
 * is nonzero also get a coloured circle and a label. The average is computed per row from each
 * score's SkillScore as a percentage of its MaxScore. CalculateGrade turns it into a letter grade
 * and a status colour, or, when scores are not percentages, shows the summed SkillScore instead.
 * Row clicks hand the model and that row's score views to the context through IFinalScore. The
 * colours are static fields filled by the constructor and read by the static CalculateGrade, so an
 * adapter must be constructed before CalculateGrade paints anything.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Refractored.Controls;
using ScoreGrades = BRIMEVEL.AndroidApp.Teacher.Helpers.ScoreGrades;
using System;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    internal class FinalScoreAdapter : RecyclerView.Adapter
	{

		private FinalScoreAdapter.IFinalScore iFinalScore;
		private FinalScoreBaseModel Model;
		private LayoutInflater inflater;

		public FinalScoreAdapter(Context context, FinalScoreBaseModel model)
		{
			try
			{
				this.Model = model;
				this.inflater = LayoutInflater.From(context);

				// These assignments overwrite the shared static colours, so the most recently
				// constructed adapter's context decides the colours for all callers.
				green = new Color(ContextCompat.GetColor(context, Resource.Color.green_tchu));
				yellow = new Color(ContextCompat.GetColor(context, Resource.Color.Chardonnay));
				red = new Color(ContextCompat.GetColor(context, Resource.Color.apple));
				// The as cast yields null when the context does not implement IFinalScore, and row
				// clicks then reach a null reference outside any try, so the context is expected
				// to implement it.
				this.iFinalScore = context as FinalScoreAdapter.IFinalScore;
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
			View view = inflater.Inflate(Resource.Layout.row_student_final_score, parent, false);
			var vh = new FinalScoreAdapter.FinalScoreViewHolder(this, view);
			return vh;
		}


		public class FinalScoreViewHolder : RecyclerView.ViewHolder
		{
			internal TextView tvName;
			internal WelnenexTextView tvScore;
			internal CircleImageView ivPicture;
			internal CircleImageView ivScore;
		
			public FinalScoreViewHolder(FinalScoreAdapter finalScoreAdapter, View itemView) : base(itemView)
			{
				try
				{
					tvName = itemView.FindViewById<TextView>(Resource.Id.tvName);
					ivPicture = itemView.FindViewById<CircleImageView>(Resource.Id.ivPicture);
					ivScore = itemView.FindViewById<CircleImageView>(Resource.Id.ivScore);
					tvScore = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvScore);

					// Both views start hidden, and each bind decides whether to show them.
					ivScore.Visibility = ViewStates.Gone;
					tvScore.Visibility = ViewStates.Gone;

					itemView.Click += (s, e) =>
					{
						var view = s as View;
						int position = (int)view.Tag;
						FinalScoreModel model = finalScoreAdapter.Model.FinalScores[position];

						// The row's own ivScore and tvScore are passed so the receiver can repaint
						// this row's badge, for example through CalculateGrade.
						finalScoreAdapter.iFinalScore.OnClickStudent(model, ivScore,tvScore);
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
				var viewHolder = holder as FinalScoreAdapter.FinalScoreViewHolder;

	
				FinalScoreModel finalScoreModel = Model.FinalScores[position];
				StudentModel model = finalScoreModel.Student;


				// The background, name, picture and Tag are reset on every bind so recycled rows
				// never show a previous student.
				viewHolder.ItemView.SetBackgroundResource(Resource.Drawable.edt_white_left);
				viewHolder.tvName.Text = model.FullName;
				Utils.SetUserPicture(viewHolder.ivPicture, model);
				viewHolder.ItemView.Tag = position;

				decimal avg = decimal.Zero;
				

				// A student with no scores keeps avg at zero, and an average of exactly zero also
				// hides the badge below.
				if (Model.FinalScores.Any() && Model.FinalScores[position].Scores.Any())
				{
					// For example, 15 of 20 gives 75 and 8 of 10 gives 80, so avg is 77.5. A
					// MaxScore of zero throws DivideByZeroException, which the catch below logs,
					// leaving the badge as it was before this bind.
					avg = Model.FinalScores[position].Scores.Average(x => (x.SkillScore * 100) / x.MaxScore);
				}

				if (avg == decimal.Zero)
				{
					viewHolder.ivScore.Visibility = ViewStates.Gone;
					viewHolder.tvScore.Visibility = ViewStates.Gone;
				}
				else
				{
					viewHolder.ivScore.Visibility = ViewStates.Visible;
					viewHolder.tvScore.Visibility = ViewStates.Visible;

					// With percentage scores the grade comes from the average. Otherwise the
					// summed SkillScore is passed, and CalculateGrade uses it in place of the
					// average.
					if (Model.IsPercentlyScores)
					{
						CalculateGrade(avg, viewHolder.ivScore, viewHolder.tvScore, Model.PassScore, Model.ConScore, Model.MaxScore);
					}
					else
					{
						// For example, skill scores 15 and 8 pass 23.
						CalculateGrade(avg, viewHolder.ivScore, viewHolder.tvScore, Model.PassScore, Model.ConScore, Model.MaxScore, Model.FinalScores[position].Scores.Sum(x => x.SkillScore));
					}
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

        public override int ItemCount => Model.FinalScores.Count;


		/// <summary>
		/// These are static, so every adapter instance and every CalculateGrade call shares them.
		/// The constructor sets them.
		/// </summary>
		static Color green;
		static Color yellow;
		static Color red;

		public static void CalculateGrade(decimal score, CircleImageView ivScore, WelnenexTextView tvScore, decimal passScore = 75, decimal conScore = 70, decimal maxScore = 100 , decimal? SumScores = null)
		{
			try
			{
				// The lifted comparison is false when SumScores is null, so the given score is
				// kept. For example, a sum of 23 replaces an average of 77.5 for both the grade
				// and the status.
				if(SumScores > decimal.Zero)
				{
					score = SumScores.Value;
				}

				string grade = "";
				// The thresholds are checked from the top down and the first match wins. For
				// example, 77.5 is below 80 but at least 76, giving "C+", and anything under 66 is
				// "F".
				if (score >= 97)
				{
					grade = "A+";
				}
				else if (score >= 94)
				{
					grade = "A";
				}
				else if (score >= 90)
				{
					grade = "A-";
				}
				else if (score >= 86)
				{
					grade = "B+";
				}
				else if (score >= 83)
				{
					grade = "B";
				}
				else if (score >= 80)
				{
					grade = "B-";
				}
				else if (score >= 76)
				{
					grade = "C+";
				}
				else if (score >= 73)
				{
					grade = "C";
				}
				else if (score >= 70)
				{
					grade = "C-";
				}
				else if (score >= 66)
				{
					grade = "D";
				}
				else
				{
					grade = "F";
				}

				// The status picks the circle colour: PASS is green, ConPASS is yellow, and any
				// other result is red.
				var status = ScoreGrades.GetStatus(score, passScore, conScore, 100);

				if (status == ScoreGradesModel.Grades.PASS)
				{
					ivScore.SetImageDrawable(new ColorDrawable(green));
				}
				else if (status == ScoreGradesModel.Grades.ConPASS)
				{
					ivScore.SetImageDrawable(new ColorDrawable(yellow));
				}
				else
				{
					ivScore.SetImageDrawable(new ColorDrawable(red));
				}
				// The size is set directly and capped, so the label stays at 12 regardless of the
				// view's other size settings.
				tvScore.TextSize = 12;
				tvScore.SetMaxTextSize(12);
				// Any non-null SumScores shows the sum instead of the letter. A sum of zero keeps
				// the average for the grade and colour, but the label then reads "0".
				if (SumScores == null)
				{
					tvScore.Text = grade;
				}
				else
				{
					tvScore.Text = SumScores.ToString();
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
		/// Implemented by the context given to the constructor, and it receives the tapped
		/// student's model plus that row's score views.
		/// </summary>
		public interface IFinalScore
		{
			void OnClickStudent(FinalScoreModel model, CircleImageView ivScore, WelnenexTextView tvScore);
		}
	}
}
