/*
 * Lists class sessions as calendar rows and styles each one by its state: cancelled, past without
 * a presence record, upcoming, present on time, present late or absent. Each state sets an icon, a
 * status label, the side and bottom line colours, and the item view's Tag. Practice and deadline
 * indicators are applied afterwards. All colours are read once in the constructor and reused on
 * every bind. The Tag and background are reset at the start of each bind, so a recycled view keeps
 * nothing from its previous row.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.educationalCalendar;
using Object = Java.Lang.Object;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class EducationalCalendarsAdapter : RecyclerView.Adapter
    {
        public List<Calendar> listCalendar;
        Context context;
        LayoutInflater inflater;
        int layoutId;
        /// <summary>
        /// Each colour is resolved in the constructor from the colour resource on its line, so
        /// binds only apply them.
        /// </summary>
        Color noEntryLine, noEntryRight, sabz, primary, sabz2, gray, orange, absentColor, redCalendarLatencyColor, latencyColor, orangeCalendarLatencyColor, primaryLine;
        public EducationalCalendarsAdapter(Context context, List<Calendar> dataList, int layoutId)
        {
            this.listCalendar = dataList;
            this.context = context;
            inflater = LayoutInflater.From(this.context);
            this.layoutId = layoutId;
            sabz = new Color(ContextCompat.GetColor(context, Resource.Color.edittextblue));
            sabz2 = new Color(ContextCompat.GetColor(context, Resource.Color.folrin));
            primary = new Color(ContextCompat.GetColor(context, Resource.Color.primary));
            noEntryRight = new Color(ContextCompat.GetColor(context, Resource.Color.No_entry_right));
            noEntryLine = new Color(ContextCompat.GetColor(context, Resource.Color.No_entry_line));
            gray = new Color(ContextCompat.GetColor(context, Resource.Color.right_presence));
            orange = new Color(ContextCompat.GetColor(context, Resource.Color.orange));
            absentColor = new Color(ContextCompat.GetColor(context, Resource.Color.Absent_right));
            redCalendarLatencyColor = new Color(ContextCompat.GetColor(context, Resource.Color.red_calendar_latency));
            latencyColor = new Color(ContextCompat.GetColor(context, Resource.Color.latencyColor));
            orangeCalendarLatencyColor = new Color(ContextCompat.GetColor(context, Resource.Color.orange_calendar_latency));
            primaryLine = new Color(ContextCompat.GetColor(context, Resource.Color.primary_line));
        }
        public override int ItemCount => listCalendar.Count;


        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = inflater.Inflate(layoutId, parent, false);
            var vh = new CalendarsViewHolder(this, itemView);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            Calendar item = listCalendar[position];
            CalendarsViewHolder vh = holder as CalendarsViewHolder;
            vh.ClassDateTimeTextView.Text = item.DayString;
            // Without a time the class title stands alone; otherwise the two are combined, so
            // "10:00" and "Math" give "10:00(Math)".
            if (string.IsNullOrEmpty(item.TimeString))
            {
                vh.ClassTimeTextView.Text = item.ClassTitle;

            }

            else
            {
                vh.ClassTimeTextView.Text = item.TimeString + "(" + item.ClassTitle + ")";

            }

            // When there is no subtitle, the session's start time fills this line.
            if (string.IsNullOrEmpty(item.CompleteSubTitle))
            {
                vh.TeacherAndPlaceTextView.Text = item.StartTime;
            }
            else
            {
                vh.TeacherAndPlaceTextView.Text = item.CompleteSubTitle;
            }


            // Made visible first because the on-time and upcoming branches below hide it, and a
            // recycled holder would otherwise stay hidden.
            vh.LatencyAbsentTextView.Visibility = ViewStates.Visible;


            vh.tvSessionType.Text = item.SessionType;



            vh.ivTest.Tag = position;
            // Invisible keeps the details area's space when the session has no test.
            if (item.HasSessionTest)
            {
                vh.llDetails.Visibility = ViewStates.Visible;
            }
            else
            {
                vh.llDetails.Visibility = ViewStates.Invisible;
            }



            // A session type of normal kind shows in gray; any other shows an orange circle with
            // black text.
            if (string.IsNullOrEmpty(item.SessionType))
            {
                vh.tvSessionTypeCircle.Visibility = ViewStates.Gone;
            }
            else
            {
                vh.tvSessionTypeCircle.Visibility = ViewStates.Visible;
                if (item.NormalSessionType)
                {
                    vh.tvSessionTypeCircle.SetTextColor(gray);
                    vh.tvSessionType.SetTextColor(gray);
                }
                else
                {
                    vh.tvSessionTypeCircle.SetTextColor(orange);
                    vh.tvSessionType.SetTextColor(Android.Graphics.Color.Black);
                }
            }

            // Tag values set below: the item's index for cancelled, attended, absent and first
            // upcoming sessions; -2 for past sessions without presence; -1 for other upcoming
            // ones.
            vh.ItemView.Tag = null;
            vh.ItemView.SetBackgroundResource(Resource.Drawable.bg_item_resume_new);

            // Cancellation is checked first, so a cancelled session shows the cancelled style
            // whatever its presence value.
            if (item.Cancel)
            {
                // IndexOf gives the index of the first entry equal to the item, which is this
                // position when each item appears once in the list.
                vh.ItemView.Tag = listCalendar.IndexOf(item);

                vh.RightImageView.SetImageResource(Resource.Drawable.Active_Absent);
                vh.LatencyAbsentTextView.SetBackgroundResource(Resource.Drawable.rounded_border_latency_sabz);
                vh.LatencyAbsentTextView.SetText(Resource.String.session_canceled);
                vh.RightLine.SetBackgroundColor(absentColor);

                vh.BottomLine.SetBackgroundColor(redCalendarLatencyColor);
            }
            else
            {
                // A null Presence means attendance was not recorded. Past sessions get the
                // not-entered style; future ones get the unknown style with the label hidden.
                if (item.Presence == null)
                {
                    if (item.IsPast)
                    {
                        vh.RightImageView.SetImageResource(Resource.Drawable.No_entry_new);
                        vh.RightLine.SetBackgroundColor(noEntryRight);
                        vh.BottomLine.SetBackgroundColor(noEntryLine);
                        vh.LatencyAbsentTextView.SetBackgroundResource(Resource.Drawable.rounded_border_latency_no_entry);
                        vh.LatencyAbsentTextView.SetText(Resource.String.Notentered);
                        vh.ItemView.Tag = -2;

                    }
                    else
                    {
                        vh.RightImageView.SetImageResource(Resource.Drawable.unknown_presence_new);
                        vh.LatencyAbsentTextView.Visibility = ViewStates.Gone;
                        vh.RightLine.SetBackgroundColor(primary);
                        vh.BottomLine.SetBackgroundColor(primaryLine);
                        // Only the first upcoming session carries its index; later upcoming
                        // sessions are marked -1.
                        if (item.FirstFuture)
                        {
                            vh.ItemView.Tag = listCalendar.IndexOf(item);
                        }
                        else
                        {
                            vh.ItemView.Tag = -1;
                        }
                    }

                }
                else
                {
                    if (item.Presence.Value)
                    {
                        vh.ItemView.Tag = listCalendar.IndexOf(item);
                        // An empty latency or "00:00" counts as on time; any other value shows the
                        // late style with LatencyText in the label.
                        if (string.IsNullOrEmpty(item.Latency) || item.Latency.Equals("00:00"))
                        {
                            vh.RightImageView.SetImageResource(Resource.Drawable.Active_Presence);
                            vh.LatencyAbsentTextView.Visibility = ViewStates.Gone;
                            vh.RightLine.SetBackgroundColor(sabz);

                            vh.BottomLine.SetBackgroundColor(sabz2);
                        }
                        else
                        {
                            vh.RightImageView.SetImageResource(Resource.Drawable.latency);
                            vh.LatencyAbsentTextView.SetBackgroundResource(Resource.Drawable.rounded_border_latency_orange);
                            vh.RightLine.SetBackgroundColor(latencyColor);
                            vh.BottomLine.SetBackgroundColor(orangeCalendarLatencyColor);
                            vh.LatencyAbsentTextView.Text = item.LatencyText;
                        }
                    }
                    else
                    {
                        vh.ItemView.Tag = listCalendar.IndexOf(item);
                        vh.RightImageView.SetImageResource(Resource.Drawable.Active_Absent);
                        vh.LatencyAbsentTextView.SetBackgroundResource(Resource.Drawable.rounded_border_latency_sabz);
                        vh.LatencyAbsentTextView.SetText(Resource.String.absent);
                        vh.RightLine.SetBackgroundColor(absentColor);
                        vh.BottomLine.SetBackgroundColor(redCalendarLatencyColor);
                    }
                }
            }

            // While the practice indicator is shown, the presence icon is hidden, and the reverse
            // holds when there is no practice.
            if (item.HasPractice)
            {
                vh.ivPractice.Visibility = ViewStates.Visible;
                vh.RightImageView.Visibility = ViewStates.Invisible;
            }
            else
            {
                vh.ivPractice.Visibility = ViewStates.Invisible;
                vh.RightImageView.Visibility = ViewStates.Visible;
            }

            // The deadline text passes through ToPersianNumber and shows in red once
            // PracticeDeadLineExpired is set, in orange before that.
            if (string.IsNullOrEmpty(item.PracticeDeadLine))
            {
                vh.llPracticeDeadline.Visibility = ViewStates.Gone;
            }
            else
            {
                vh.llPracticeDeadline.Visibility = ViewStates.Visible;
                vh.tvPracticeDeadline.Text = (item.PracticeDeadLine).ToPersianNumber();
                vh.tvPracticeDeadline.SetTextColor(item.PracticeDeadLineExpired ? Color.Red : Color.Orange);
            }
        }
    }
}
