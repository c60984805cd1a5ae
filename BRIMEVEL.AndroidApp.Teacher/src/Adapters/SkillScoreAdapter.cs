/*
 * Binds a list of student score models to rows that each show a name, a photo, a seek bar and an
 * editable score box, and keeps the box and the bar in step. Typing a score moves the bar, and
 * dragging the bar rewrites the text. Both paths write the value into the model and raise
 * MasterSeekBarProgressChanged with the student's entry id. A static canChange flag stops one
 * handler's update of the other control from running that control's handler back again. In percent
 * mode the bar's progress is the score itself; otherwise the bar counts hundredths of a point and
 * drags snap to multiples of Utils.ProgressStep, and every change recolours the row through
 * ScoreGrades.GetStatus and Set_Color.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Refractored.Controls;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class SkillScoreAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Finds the row's views once and wires their handlers; each handler finds its model
        /// through the position that OnBindViewHolder stores in ItemView.Tag, so a recycled holder
        /// edits the item it currently shows rather than the one it was created for.
        /// </summary>
        public class SkillScoreViewHolder : RecyclerView.ViewHolder
        {
            public WelnenexTextView tvTitle;            
            public CircleImageView ivUser;
            public SeekBar sbMaster;
            public EditText etScore;
            public View line;
            public SkillScoreViewHolder(SkillScoreAdapter adapter, View itemView) : base(itemView)
            {
                try
                {
                    tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                    ivUser = itemView.FindViewById<CircleImageView>(Resource.Id.ivUser);
                    sbMaster = itemView.FindViewById<SeekBar>(Resource.Id.sbMaster);
                    etScore = itemView.FindViewById<EditText>(Resource.Id.etScore);
                    line = itemView.FindViewById(Resource.Id.view1);             
                    // Runs when focus is gained or lost: text that parses to more than the model's
                    // MaxScore is replaced with MaxScore, and setting Text raises TextChanged,
                    // which then moves the bar and stores the clamped score. Text that does not
                    // parse reads as 0 and is left as typed.
                    etScore.FocusChange += (s, e) =>
                    {
                        try
                        {
                            int position = base.ItemView.Tag.ToInt(-1);
                            StudentsClassScoreModel model = adapter.list[position];                            
                            decimal.TryParse(etScore.Text, out decimal text);
                            if (text > model.MaxScore) etScore.Text = model.MaxScore.ToString();
                        }
                        catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                        catch (Exception ex) { ErrorManager.AddLog(ex); }
                    };
                    etScore.TextChanged += (s, e) =>
                    {
                        try
                        {
                            // The guard is lowered while this handler works so that setting
                            // sbMaster.Progress below does nothing in the ProgressChanged handler,
                            // which would otherwise rewrite this same text box.
                            if (canChange)
                            {
                                canChange = false;
                                try
                                {
                                    int position = base.ItemView.Tag.ToInt(-1);
                                    StudentsClassScoreModel model = adapter.list[position];                            
                                    decimal.TryParse(etScore.Text, out decimal number);
                                    // In the hundredths scale a typed 12.5 becomes progress 1250;
                                    // in percent mode the value is cut to an integer, so 12.5
                                    // gives 12 while the model still keeps 12.5.
                                    if (adapter.isPercently) sbMaster.Progress = (int)number;
                                    else sbMaster.Progress = (int)(number * 100);
                                    model.Score = number;
                                    adapter.MasterSeekBarProgressChanged(model.Student.EntryId.Value, model.Score);
                                    // Grades by percentage of the model's MaxScore, e.g. 15 of 20
                                    // gives 75, which is passed on with the adapter's thresholds.
                                    number = ((model.Score * 100) / model.MaxScore);
                                    adapter.Set_Color(this, ScoreGrades.GetStatus(number, adapter.PassScore, adapter.ConScore, adapter.MaxScore));
                                }
                                catch
                                {
                                }
                                // Raised again after the work so the next user edit on any row is
                                // handled.
                                canChange = true;
                            }
                        }
                        catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                        catch (Exception ex) { ErrorManager.AddLog(ex); }
                    };
                    sbMaster.ProgressChanged += (s, e) =>
                    {
                        try
                        {
                            if (canChange)
                            {
                                canChange = false;
                                try
                                {
                                    int position = base.ItemView.Tag.ToInt(-1);
                                    StudentsClassScoreModel model = adapter.list[position];
                                    // Only a bar change marks the score as existing; typing a
                                    // score does not set this flag.
                                    model.ExistsClassScore = true;
                                    decimal finalScore = 0;
                                    if (adapter.isPercently)
                                    {
                                        finalScore = e.Progress;
                                    }
                                    else
                                    {
                                        // Snaps the raw progress to the nearest multiple of
                                        // Utils.ProgressStep by searching outward one unit at a
                                        // time: preProStep climbs and nextProStep falls. The
                                        // upward candidate is tested first, so it wins ties, and
                                        // reaching the bar's Max stops the climb at Max even if
                                        // Max is not a multiple of the step.
                                        var progress = e.Progress;
                                        int curPro = progress;
                                        int preProStep = progress;
                                        int nextProStep = progress;

                                        int max = e.SeekBar.Max;

                                        if (e.Progress != 0 || e.Progress != max)
                                        {
                                            while (true)
                                            {
                                                if (preProStep % Utils.ProgressStep == 0 || preProStep >= max)
                                                {
                                                    curPro = preProStep;
                                                    break;
                                                }
                                                else if (nextProStep % Utils.ProgressStep == 0)
                                                {
                                                    curPro = nextProStep;
                                                    break;
                                                }
                                                else
                                                {
                                                    nextProStep--;
                                                    preProStep++;
                                                }
                                            }
                                        }
                                        // With a step of 25, progress 137 meets 125 going down
                                        // before 150 going up, so curPro is 125 and the score is
                                        // 1.25; with Max 480, progress 478 stops at 480 and gives
                                        // 4.80.
                                        finalScore = (decimal)( curPro) / 100;
                                    }
                                    // Percent scores are written as plain numbers, while the
                                    // hundredths scale is written with two decimals, e.g. 1.25.
                                    if (adapter.isPercently)
                                    {
                                        etScore.Text = finalScore.ToString();
                                    }
                                    else {etScore.Text = finalScore.ToString("N2");}                                   
                                    model.Score = finalScore;
                                    adapter.MasterSeekBarProgressChanged(model.Student.EntryId.Value, model.Score);
                                    // Here the percentage is truncated to an integer before
                                    // grading, so 12.5 of 20 grades as 62, whereas the text
                                    // handler grades the untruncated 62.5.
                                    finalScore = (int)((model.Score * 100) / model.MaxScore);
                                    adapter.Set_Color(this, ScoreGrades.GetStatus(finalScore, adapter.PassScore, adapter.ConScore, adapter.MaxScore));
                                }
                                catch
                                {
                                }
                                canChange = true;
                            }
                        }
                        catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                        catch (Exception ex) { ErrorManager.AddLog(ex); }
                    };
                }
                catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                catch (Exception ex) { ErrorManager.AddLog(ex); }
            }
        }
        
        /// <summary>
        /// Raised with the student's entry id and the new score whenever typing or dragging changes
        /// a row's score.
        /// </summary>
        public delegate void MasterSeekBarProgressChangedEvent(long entryId, decimal score);
        public event MasterSeekBarProgressChangedEvent MasterSeekBarProgressChanged;

        /// <summary>
        /// Static, so one flag is shared by every adapter instance and every row; false means a
        /// programmatic update is under way and both change handlers must skip their work.
        /// </summary>
        static bool canChange = true;

        Context context;
        List<StudentsClassScoreModel> list;
        LayoutInflater inflater;
        Color colorPassHigh, colorConHigh, colorFailHigh, colorNoScore;
        bool isPercently;
        /// <summary>
        /// Thresholds handed to ScoreGrades.GetStatus together with each computed percentage.
        /// </summary>
        decimal PassScore, ConScore, MaxScore;

        public SkillScoreAdapter(Context context, List<StudentsClassScoreModel> list, bool isPercently, decimal passScore, decimal conScore, decimal maxScore)
        {
            this.context = context;
            this.list = list;
            this.isPercently = isPercently;
            inflater = LayoutInflater.From(context);

            // Colours are resolved once here so Set_Color can apply them to photo borders and
            // divider lines without a resource lookup per row.
            colorPassHigh = new Color(ContextCompat.GetColor(context, Resource.Color.PassHigh));
            colorConHigh = new Color(ContextCompat.GetColor(context, Resource.Color.ConHigh));
            colorFailHigh = new Color(ContextCompat.GetColor(context, Resource.Color.FailHigh));
            colorNoScore = new Color(ContextCompat.GetColor(context, Resource.Color.NoScoreHigh));

            PassScore = passScore;
            ConScore = conScore;
            MaxScore = maxScore;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = inflater.Inflate(Resource.Layout.RecyclerStudentScore, parent, false);
            var viewHolder = new SkillScoreViewHolder(this, itemView);
            return viewHolder;
        }
        /// <summary>
        /// Stores the position in ItemView.Tag for the row's handlers, then fills the name, score
        /// text, bar, photo and grade colours from the model.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                SkillScoreViewHolder viewholder = holder as SkillScoreViewHolder;
                viewholder.ItemView.Tag = position;
                StudentsClassScoreModel model = list[position];
                viewholder.tvTitle.Text = model.Student.FullName;
                viewholder.etScore.Text = model.Score.ToString();
                // Lowering the guard while the bar is positioned keeps the seek bar handler from
                // writing the bound value back into the model, marking it as existing or raising
                // the event.
                canChange = false;
                if (isPercently) { viewholder.sbMaster.Progress = (int)model.Score; }
                else
                {
                    // In the hundredths scale a MaxScore of 20 sets Max to 2000 and a score of
                    // 12.5 sets progress 1250, matching the snapping and division by 100 in the
                    // seek bar handler.
                    viewholder.sbMaster.Max = (int)(model.MaxScore * 100);
                    viewholder.sbMaster.Progress = (int)(model.Score * 100);
                }
                canChange = true;
                Utils.SetUserPicture(viewholder.ivUser, model.Student);
                var grade = (model.Score * 100) / model.MaxScore;
                Set_Color(viewholder, ScoreGrades.GetStatus(grade, PassScore, ConScore, MaxScore));
                viewholder.sbMaster.Tag = 1;
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }
        /// <summary>
        /// Status 1, 2 and 3 select the PassHigh, ConHigh and FailHigh styles for the score box,
        /// the photo border and the divider line; any other status changes nothing, so a recycled
        /// row keeps the colours of the student it showed before.
        /// </summary>
        public void Set_Color(SkillScoreViewHolder viewHolder, int status)
        {
            try
            {
                if (status == 1)
                {
                    viewHolder.etScore.SetBackgroundResource(Resource.Drawable.PassHigh);
                    viewHolder.ivUser.BorderColor = (int)colorPassHigh;
                    viewHolder.line.SetBackgroundColor(colorPassHigh);
                }
                else if (status == 2)
                {
                    viewHolder.etScore.SetBackgroundResource(Resource.Drawable.ConHigh);
                    viewHolder.ivUser.BorderColor = (int)colorConHigh;
                    viewHolder.line.SetBackgroundColor(colorConHigh);
                }
                else if (status == 3)
                {
                    viewHolder.etScore.SetBackgroundResource(Resource.Drawable.FailHigh);
                    viewHolder.ivUser.BorderColor = (int)colorFailHigh;
                    viewHolder.line.SetBackgroundColor(colorFailHigh);
                }
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        public override int ItemCount => list.Count;

    }
}
