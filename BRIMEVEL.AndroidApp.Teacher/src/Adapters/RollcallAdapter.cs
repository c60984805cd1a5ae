/*
 * Shows one row per student of a roll call in a RecyclerView and writes what the teacher enters
 * back into the shared RollcallModel. OnBindViewHolder fills a row from its RollcallDetailsModel:
 * name, picture, a latency box, a presence switch, a colour for the picture border and divider
 * line, and a practice icon. Each RollcallViewHolder attaches its handlers once, in its
 * constructor. Because holders are reused for other rows, every handler finds its model again
 * through the position stored in ItemView.Tag. Switch and row taps update Presence and the
 * colours, typing updates Latency, and the practice dialog updates HomeWork and HasPractice.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Refractored.Controls;
using static AndroidX.RecyclerView.Widget.RecyclerView;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentActivity = AndroidX.Fragment.App.FragmentActivity;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{

    /// <summary>
    /// The row count always equals the size of rollcallModel.ListRollcallDetailsModel, so entries
    /// must not be added or removed without notifying the adapter.
    /// </summary>
    public class RollcallAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Holders read and write entries of this model through the adapter reference, so edits
        /// made in a row change these entries directly and are not copied.
        /// </summary>
        public RollcallModel rollcallModel;
        private LayoutInflater inflater;
        /// <summary>
        /// The three colours are resolved once in the constructor from colour resources and reused
        /// for every bind and every switch change; the field named green is read from
        /// Resource.Color.deep_pueple.
        /// </summary>
        private Android.Graphics.Color blue;
        private Android.Graphics.Color red;
        private Android.Graphics.Color green;

        public bool canDoEventSwitch = true;
        public RollcallAdapter(Android.Content.Context context, RollcallModel rollcallModel)
        {
            this.rollcallModel = rollcallModel;
            inflater = LayoutInflater.From(context);
            blue = new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.colorBorderBlue));
            green = new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.deep_pueple));
            red = new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.red));
        }

        /// <summary>
        /// Reads the list on every call, so a null list or model throws here.
        /// </summary>
        public override int ItemCount => rollcallModel.ListRollcallDetailsModel.Count;

        public override void OnBindViewHolder(ViewHolder holder, int position)
        {
            try
            {
                RollcallViewHolder rollcallViewHolder = holder as RollcallViewHolder;

                RollcallDetailsModel rollcallDetailsModel = rollcallModel.ListRollcallDetailsModel[position];
                // The position must be stored before the switch and latency box are set below,
                // because setting them can fire the holder's CheckedChange and TextChanged
                // handlers, which look up the model by this Tag.
                rollcallViewHolder.ItemView.Tag = position;

                rollcallViewHolder.tvUser.Text = rollcallDetailsModel.Student.FullName;
                Utils.SetUserPicture(rollcallViewHolder.ivUser, rollcallDetailsModel.Student);

                // A latency of 0 or less shows an empty box rather than "0"; the TextChanged
                // handler then writes 0 back, so the model keeps the same value.
                if (rollcallDetailsModel.Latency > 0)
                {
                    rollcallViewHolder.txtLatency.Text = rollcallDetailsModel.Latency.ToString();
                }
                else
                {
                    rollcallViewHolder.txtLatency.Text = "";
                }
                // A null Presence means no choice has been recorded yet and is shown as present.
                // If this changes the switch, CheckedChange fires and stores the displayed value
                // into Presence, so after binding it is no longer null.
                var isDoesPresenceChecked = rollcallDetailsModel.Presence ?? true;
                rollcallViewHolder.swRollcall.Checked = isDoesPresenceChecked;
                // The latency box is editable only while the student is marked present.
                rollcallViewHolder.txtLatency.Enabled = isDoesPresenceChecked;



                // Without an existing roll call the row is always blue, whatever the switch shows;
                // with one it is green for present and red for absent. actionRollcall repeats this
                // rule when the switch changes, so the two must be kept in step.
                if (rollcallDetailsModel.ExistsRollCall)
                {
                    if (isDoesPresenceChecked)
                    {
                        rollcallViewHolder.ivUser.BorderColor = green;
                        rollcallViewHolder.line.SetBackgroundColor(green);
                    }
                    else
                    {
                        rollcallViewHolder.ivUser.BorderColor = red;
                        rollcallViewHolder.line.SetBackgroundColor(red);
                    }
                }
                else
                {
                    rollcallViewHolder.ivUser.BorderColor = blue;
                    rollcallViewHolder.line.SetBackgroundColor(blue);
                }

                if (rollcallDetailsModel.HasPractice)
                {
                    rollcallViewHolder.ivPractice.SetImageResource(Resource.Drawable.ic_practice_17);
                }
                else
                {
                    rollcallViewHolder.ivPractice.SetImageResource(Resource.Drawable.ic_practice_18);

                }
            }
            catch (Java.Lang.Exception exp)
            {
                // Errors are logged and the row is left partly bound rather than the exception
                // reaching the RecyclerView.
                ErrorManager.AddLog(exp);
            }
            catch (Exception exp)
            {
                ErrorManager.AddLog(exp);
            }
        }

        public override ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because the RecyclerView adds the view to the parent itself.
            View view = inflater.Inflate(Resource.Layout.Row_Rollcall, parent, false);
            RollcallViewHolder rollcallViewHolder = new RollcallViewHolder(this, view);
            return rollcallViewHolder;
        }
        /// <summary>
        /// Holds the views of one row and, in its constructor, all of the row's click, switch and
        /// text handlers. These handlers keep working after the holder is rebound to another
        /// position.
        /// </summary>
        public class RollcallViewHolder : ViewHolder
        {
            internal WelnenexTextView tvUser;
            internal CircleImageView ivUser;
            internal EditText txtLatency;
            internal SwitchCompat swRollcall;
            internal ImageView ivPractice;
            private RelativeLayout rlRollcall;
            internal View line;

            public RollcallViewHolder(RollcallAdapter adapter, View itemView) : base(itemView)
            {
                try
                {
                    tvUser = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvUser);
                    ivUser = itemView.FindViewById<CircleImageView>(Resource.Id.ivUser);
                    txtLatency = itemView.FindViewById<EditText>(Resource.Id.txtLatency);
                    swRollcall = itemView.FindViewById<SwitchCompat>(Resource.Id.swRollcall);
                    ivPractice = itemView.FindViewById<ImageView>(Resource.Id.ivPractice);
                    rlRollcall = itemView.FindViewById<RelativeLayout>(Resource.Id.rlRollcall);
                    line = itemView.FindViewById<View>(Resource.Id.line);

                    // Sets the keyboard's Done action to show the localized "done" label.
                    txtLatency.SetImeActionLabel(ItemView.Context.GetString(Resource.String.done), ImeAction.Done);
                    txtLatency.SetTypeface(FontSystem.Get_iran_sans(ItemView.Context), Android.Graphics.TypefaceStyle.Normal);

                    // Shared by the switch and the row tap. It copies the switch state into the
                    // model's Presence, enables or disables the latency box to match, and applies
                    // the same colour rule as OnBindViewHolder.
                    Action actionRollcall = () =>
                    {
                        try
                        {
                            // The position comes from the Tag, not from a value captured when the
                            // holder was created, so the handler acts on whatever row the holder
                            // currently shows.
                            int position = ItemView.Tag.ToInt();
                            RollcallDetailsModel model = adapter.rollcallModel.ListRollcallDetailsModel[position];

                            model.Presence = swRollcall.Checked;
                            txtLatency.Enabled = swRollcall.Checked;

                            if (model.ExistsRollCall)
                            {
                                if (swRollcall.Checked)
                                {
                                    ivUser.BorderColor = adapter.green;
                                    line.SetBackgroundColor(adapter.green);
                                }
                                else
                                {
                                    ivUser.BorderColor = adapter.red;
                                    line.SetBackgroundColor(adapter.red);
                                }
                            }
                            else
                            {
                                ivUser.BorderColor = adapter.blue;
                                line.SetBackgroundColor(adapter.blue);
                            }
                        }
                        catch (Java.Lang.Exception exp)
                        {
                            ErrorManager.AddLog(exp);
                        }
                        catch (Exception exp)
                        {
                            ErrorManager.AddLog(exp);
                        }
                    };


                    // A tap anywhere on the row toggles the switch. The toggle also fires
                    // CheckedChange, so actionRollcall runs twice with the same switch state, and
                    // the second run gives the same result.
                    rlRollcall.Click += (s, e) =>
                    {
                        try
                        {
                            swRollcall.Checked = !swRollcall.Checked;
                            actionRollcall();
                        }
                        catch (Java.Lang.Exception exp)
                        {
                            ErrorManager.AddLog(exp);
                        }
                        catch (Exception exp)
                        {
                            ErrorManager.AddLog(exp);
                        }
                    };
                    // Also fires when binding sets Checked to a different value, not only when the
                    // user taps.
                    swRollcall.CheckedChange += (s, e) =>
                    {
                        try
                        {
                            actionRollcall();
                        }
                        catch (Java.Lang.Exception exp)
                        {
                            ErrorManager.AddLog(exp);
                        }
                        catch (Exception exp)
                        {
                            ErrorManager.AddLog(exp);
                        }
                    };


                    // Parses the box into Latency on every edit. For example "12" gives 12, while
                    // "" or text that fails IsNumber gives 0.
                    txtLatency.TextChanged += (s, e) =>
                    {
                        try
                        {
                            int position = ItemView.Tag.ToInt();
                            RollcallDetailsModel model = adapter.rollcallModel.ListRollcallDetailsModel[position];
                            try
                            {
                                if (string.IsNullOrEmpty(txtLatency.Text) || txtLatency.Text.IsNumber() == false)
                                {
                                    model.Latency = 0;
                                }
                                else
                                {
                                    model.Latency = txtLatency.Text.ToInt();
                                }
                            }
                            catch
                            {
                                // If ToInt throws, for instance on a value IsNumber accepted but
                                // int cannot hold, Latency falls back to 0.
                                model.Latency = 0;
                            }
                        }
                        catch (Java.Lang.Exception exp)
                        {
                            ErrorManager.AddLog(exp);
                        }
                        catch (Exception exp)
                        {
                            ErrorManager.AddLog(exp);
                        }
                    };

                    // Opens the homework dialog for the current row's student, titled with the
                    // name and pre-filled with the stored HomeWork.
                    Action actionPractice = () =>
                    {
                        try
                        {
                            int position = ItemView.Tag.ToInt();
                            RollcallDetailsModel model = adapter.rollcallModel.ListRollcallDetailsModel[position];
                            // The row's context must be a FragmentActivity; otherwise activity is
                            // null, the next line throws, and the error is only logged.
                            FragmentActivity activity = ItemView.Context as FragmentActivity;
                            AndroidX.Fragment.App.FragmentTransaction transaction = activity.SupportFragmentManager.BeginTransaction();

                            // Any dialog already shown under the same tag is removed in the same
                            // transaction, so only one homework dialog is open at a time.
                            var prev = activity.SupportFragmentManager.FindFragmentByTag("STUDENTHOMEWORK");
                            if (prev != null)
                            {
                                transaction.Remove(prev);
                            }

                            FragmentHomeWork fragmentHomeWork = FragmentHomeWork.Instance(new FragmentHomeWork.FragmentHomeWorkModel() { Title = model.Student.FullName, EditTextValue = model.HomeWork, Subtitle = activity.GetString(Resource.String.Type_Learningـpractices_you_want) });
                            fragmentHomeWork.Show(transaction, "STUDENTHOMEWORK");
                            // The handler captures the model found when the dialog opened, so OK
                            // writes to that student even if the holder is rebound while the
                            // dialog is open.
                            fragmentHomeWork.Ok_Click += (ss, ee) =>
                            {
                                try
                                {
                                    model.HomeWork = ee.Text;
                                    // An empty text clears both the homework and the practice
                                    // flag, and the icon switches back to ic_practice_18.
                                    model.HasPractice = string.IsNullOrEmpty(ee.Text) == false;
                                    if (model.HasPractice)
                                    {
                                        ivPractice.SetImageResource(Resource.Drawable.ic_practice_17);
                                    }
                                    else
                                    {
                                        ivPractice.SetImageResource(Resource.Drawable.ic_practice_18);

                                    }
                                }
                                catch (Java.Lang.Exception exp)
                                {
                                    ErrorManager.AddLog(exp);
                                }
                                catch (Exception exp)
                                {
                                    ErrorManager.AddLog(exp);
                                }
                            };
                        }
                        catch (Java.Lang.Exception exp)
                        {
                            ErrorManager.AddLog(exp);
                        }
                        catch (Exception exp)
                        {
                            ErrorManager.AddLog(exp);
                        }
                    };
                    // A long press on the row and a tap on the practice icon both open the same
                    // dialog.
                    rlRollcall.LongClick += (s, e) =>
                    {
                        try
                        {
                            actionPractice();
                        }
                        catch (Java.Lang.Exception exp)
                        {
                            ErrorManager.AddLog(exp);
                        }
                        catch (Exception exp)
                        {
                            ErrorManager.AddLog(exp);
                        }
                    };
                    ivPractice.Click += (s, e) =>
                    {
                        try
                        {
                            actionPractice();
                        }
                        catch (Java.Lang.Exception exp)
                        {
                            ErrorManager.AddLog(exp);
                        }
                        catch (Exception exp)
                        {
                            ErrorManager.AddLog(exp);
                        }
                    };
                }
                catch (Java.Lang.Exception exp)
                {
                    ErrorManager.AddLog(exp);
                }
                catch (Exception exp)
                {
                    ErrorManager.AddLog(exp);
                }
            }
        }
    }
}
