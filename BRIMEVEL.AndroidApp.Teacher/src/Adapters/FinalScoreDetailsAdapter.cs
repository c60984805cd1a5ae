/*
 * Shows one editable row per skill score, where a seek bar and a text box edit the same
 * SkillScoreModel and keep each other in step. The bar works in hundredths of a point, so its
 * maximum is MaxScore times 100, and the box shows the score to two decimals. Two static flags are
 * cleared while the code itself sets the bar or the text, so the change handlers ignore those
 * writes instead of echoing them into the other control or the model. Each edit by the user
 * updates the list entry and raises ScoresChanges with the whole list. The keyboard's Next action
 * moves focus down the rows, and Done raises OkClick.
 */
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    class FinalScoreDetailsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Raised from the keyboard's Done action in a row's text box, with null sender and
        /// arguments.
        /// </summary>
        public event EventHandler OkClick;
        public event ShowSumEvent ScoresChanges;
        /// <summary>
        /// When true, rows without a score bind as an empty box and a zero bar. When false, the
        /// stored SkillScore is shown whatever HasScore says.
        /// </summary>
        bool CanChangeSelection;
        Context context;
        /// <summary>
        /// Static, so every instance and view holder share the list passed to the most recently
        /// constructed adapter. The handlers index it by the row position kept in the item view's
        /// Tag.
        /// </summary>
        public static List<SkillScoreModel> list;
        LayoutInflater inflater;
        /// <summary>
        /// Static guards shared by all rows: while either is false, the matching seek bar or text
        /// handler returns at once. Each is set false around a programmatic write and back to true
        /// right after it.
        /// </summary>
        static bool progressCanChange;
        static bool textEditCanChange;

        public FinalScoreDetailsAdapter(Context context, List<SkillScoreModel> _list, bool canChangeSelection = false)
        {
            this.context = context;
            list = _list;
            CanChangeSelection = canChangeSelection;
            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.li_skill, parent, false);
            return new FinalScoreDetailsViewHolder(this, view);
        }

        /// <summary>
        /// Fills the bar and box from the model while both guards are down, then tags the row and
        /// raises ScoresChanges.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                FinalScoreDetailsViewHolder viewHolder = holder as FinalScoreDetailsViewHolder;
                SkillScoreModel skillScoreModel = list[position];

                viewHolder.tvSkillTitle.Text = skillScoreModel.SkillTitle;
                // Both guards go down before the bar and text are filled, so binding is not taken
                // as a user edit that marks the skill as scored.
                progressCanChange = false;
                textEditCanChange = false;
                // Scores are stored in points and the bar in hundredths: a MaxScore of 20 gives a
                // Max of 2000, and a score of 12.5 gives a Progress of 1250.
                viewHolder.sbScore.Max = (int)(skillScoreModel.MaxScore * 100);
                if (CanChangeSelection)
                {
                    if (skillScoreModel.HasScore)
                    {
                        viewHolder.sbScore.Progress = (int)(skillScoreModel.SkillScore * 100);
                        viewHolder.etSkillValue.Text = skillScoreModel.SkillScore.ToString("N2");
                    }
                    else
                    {
                        viewHolder.sbScore.Progress = 0;
                        viewHolder.etSkillValue.Text = "";
                    }
                }
                else
                {
                    viewHolder.sbScore.Progress = (int)(skillScoreModel.SkillScore * 100);
                    viewHolder.etSkillValue.Text = skillScoreModel.SkillScore.ToString("N2");
                }
                progressCanChange = true;
                textEditCanChange = true;
                // The handlers read the position from this Tag, so it must be refreshed on every
                // bind as holders are reused for other rows.
                viewHolder.ItemView.Tag = position;

                // Raised on every bind, so listeners get the list again even when nothing was
                // edited.
                ScoresChanges?.Invoke(list);
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }

        }

        public override int ItemCount
        {
            get { return list.Count; }
        }

        public class FinalScoreDetailsViewHolder : RecyclerView.ViewHolder
        {

            internal WelnenexTextView tvSkillTitle;
            internal EditText etSkillValue;
            internal SeekBar sbScore;

            /// <summary>
            /// The handlers are attached once per holder and find their row through itemView.Tag
            /// when they fire, so they keep working after the holder is rebound to another
            /// position.
            /// </summary>
            public FinalScoreDetailsViewHolder(FinalScoreDetailsAdapter adapter, View itemView) : base(itemView)
            {
                tvSkillTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvSkillTitle);
                etSkillValue = itemView.FindViewById<EditText>(Resource.Id.etSkillValue);
                sbScore = itemView.FindViewById<SeekBar>(Resource.Id.sbScore);

                sbScore.ProgressChanged += (s, e) =>
                {
                    try
                    {
                        if (!progressCanChange)
                            return;

                        int position = (int)itemView.Tag;
                        int progress = e.Progress;
                        int progress1, progress2;
                        // Both cursors start at the raw progress. progress2 walks up and progress1
                        // walks down until one of them hits a multiple of Utils.ProgressStep, or
                        // the upper one reaches max.
                        int savedProgress = progress = progress2 = progress1 = progress;
                        int max = e.SeekBar.Max;
                        // The ends of the bar are kept as they are, so zero and the full score
                        // stay reachable even when max is not a multiple of the step.
                        if (e.Progress != 0 && e.Progress != max)
                        {
                            while (true)
                            {
                                // The upward cursor is tested first, so a value equally far from
                                // two steps rounds up. With a step of 25, a progress of 137 meets
                                // 125 below after twelve moves while the upper cursor is at 149,
                                // so 125 is kept.
                                if (progress2 % Utils.ProgressStep == 0 || progress2 >= max)
                                {
                                    savedProgress = progress2;
                                    break;
                                }
                                else if (progress1 % Utils.ProgressStep == 0)
                                {
                                    savedProgress = progress1;
                                    break;
                                }

                                progress1 -= 1;
                                progress2 += 1;
                            }
                        }

                        // Converts hundredths back to points: 125 becomes 1.25.
                        float value = savedProgress / 100f;

                        // The text guard is lowered so that writing the box does not run
                        // AfterTextChanged and set the bar again.
                        textEditCanChange = false;
                        etSkillValue.Text = value.ToString("N2");
                        textEditCanChange = true;

                        // Moving the bar marks the skill as selected and scored, even when it
                        // lands on zero.
                        list[position].SkillScore = (decimal)value;
                        list[position].IsSelected = true;
                        list[position].HasScore = true;

                        adapter.ScoresChanges?.Invoke(list);
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }
                    catch (System.Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }
                };
                etSkillValue.AfterTextChanged += (s, e) =>
                {
                    try
                    {
                        if (!textEditCanChange)
                            return;

                        int position = (int)itemView.Tag;
                        SkillScoreModel selectedSkill = list[position];

                        // Clearing the box removes the score: the bar goes to zero under its guard
                        // and both flags are reset. ScoresChanges is not raised here, and
                        // SkillScore keeps its old value.
                        if (string.IsNullOrEmpty(etSkillValue.Text))
                        {
                            progressCanChange = false;
                            sbScore.Progress = 0;
                            progressCanChange = true;
                            selectedSkill.IsSelected = false;
                            selectedSkill.HasScore = false;
                            return;
                        }

                        selectedSkill.IsSelected = true;
                        selectedSkill.HasScore = true;
                        // Text that does not parse leaves value at 0, which is then stored as a
                        // score of zero with HasScore set.
                        float.TryParse(etSkillValue.Text, out float value);

                        // Values above the integer form of MaxScore from ToInt are clamped to it
                        // and written back, so typing 25 with a maximum of 20 shows 20.00.
                        // Negative values become 0.
                        if (value > selectedSkill.MaxScore.ToInt(-1))
                        {
                            value = selectedSkill.MaxScore.ToInt(-1);
                            textEditCanChange = false;
                            etSkillValue.Text = value.ToString("N2");
                            textEditCanChange = true;

                        }
                        else if (value < 0)
                        {
                            value = 0f;
                            textEditCanChange = false;
                            etSkillValue.Text = "0";
                            textEditCanChange = true;
                        }

                        // Longer text is cut to five characters, so 12.345 becomes 12.34. value
                        // still holds the number parsed before the cut, and that is what gets
                        // stored.
                        if (etSkillValue.Text.Length > 5)
                        {
                            textEditCanChange = false;
                            etSkillValue.Text = etSkillValue.Text.Substring(0, 5);
                            textEditCanChange = true;
                        }

                        selectedSkill.SkillScore = (decimal)value;

                        // The progress guard is lowered so the bar update does not snap the typed
                        // value to a step and write it back into the box.
                        progressCanChange = false;
                        sbScore.Progress = (int)(selectedSkill.SkillScore * 100);
                        progressCanChange = true;

                        adapter.ScoresChanges?.Invoke(list);
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }
                    catch (System.Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }
                };

                etSkillValue.FocusChange += (s, e) =>
                {
                    try
                    {
                        // On focus the text is selected so that typing replaces it. The keyboard
                        // action depends on the row: Next for every row but the last, Done for the
                        // last one.
                        if (e.HasFocus)
                        {
                            etSkillValue.SelectAll();
                            if (itemView.Tag.ToInt(-1) < list.Count - 1)
                            {
                                etSkillValue.SetImeActionLabel(adapter.context.GetString(Resource.String.keyboarAction_next), ImeAction.Next);
                            }
                            else
                            {
                                // For the last row, the Done label is set after a 59 ms delay on a
                                // worker thread and then applied on the UI thread. This needs the
                                // context to be an Activity.
                                Task.Run(() => setActionLabel());
                                async Task setActionLabel()
                                {
                                    try
                                    {
                                        await Task.Delay(59);
                                        (adapter.context as Activity).RunOnUiThread(() =>
                                        {
                                            try
                                            {
                                                etSkillValue.SetImeActionLabel(adapter.context.GetString(Resource.String.keyboarAction_done), ImeAction.Done);
                                            }
                                            catch (Java.Lang.Exception ex)
                                            {
                                                ErrorManager.AddLog(ex);
                                            }
                                            catch (System.Exception ex)
                                            {
                                                ErrorManager.AddLog(ex);
                                            }
                                        });
                                    }
                                    catch (Java.Lang.Exception ex)
                                    {
                                        ErrorManager.AddLog(ex);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        ErrorManager.AddLog(ex);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // On focus loss the text is reformatted to two decimals under the
                            // guard, so the model is not touched. Text that does not parse shows
                            // as 0.00.
                            float.TryParse(etSkillValue.Text, out float number);
                            textEditCanChange = false;
                            etSkillValue.Text = System.Math.Round(number, 2).ToString("N2");
                            textEditCanChange = true;

                        }
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }
                    catch (System.Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }
                };
                etSkillValue.EditorAction += (s, e) =>
                {
                    try
                    {
                        // Next moves focus to the row below. When that row is not laid out yet,
                        // the list scrolls to it and tries once more after 59 ms, doing nothing if
                        // the row is still missing.
                        if (e.ActionId == ImeAction.Next)
                        {
                            int index = itemView.Tag.ToInt(-1) + 1;

                            // The next row is looked up by its adapter position among the rows
                            // that are laid out; when it is missing, the list scrolls first and
                            // the code looks the row up again by the same position.
                            View item = (itemView.Parent as RecyclerView).FindViewHolderForAdapterPosition(index)?.ItemView;

                            if (item == null)
                            {

                                RecyclerView recyclerView = itemView.Parent as RecyclerView;
                                recyclerView.ScrollToPosition(index);
                                Task.Run(async () =>
                                {
                                    await Task.Delay(59);
                                    try
                                    {
                                        (adapter.context as Activity).RunOnUiThread(() =>
                                        {
                                            try
                                            {
                                                // After the short delay the target should be laid
                                                // out; it is found by its adapter position.
                                                item = recyclerView.FindViewHolderForAdapterPosition(index)?.ItemView;
                                                if (item != null)
                                                {
                                                    item.RequestFocus();
                                                }
                                            }
                                            catch (Java.Lang.Exception ex)
                                            {
                                                ErrorManager.AddLog(ex);
                                            }
                                            catch (System.Exception ex)
                                            {
                                                ErrorManager.AddLog(ex);
                                            }
                                        });
                                    }
                                    catch (Java.Lang.Exception ex)
                                    {
                                        ErrorManager.AddLog(ex);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        ErrorManager.AddLog(ex);
                                    }
                                });
                            }
                            else
                            {
                                item.RequestFocus();
                            }
                        }
                        else if (e.ActionId == ImeAction.Done)
                        {
                            // Done hands control to the OkClick subscriber.
                            adapter.OkClick.Invoke(null, null);
                        }
                        else
                            return;
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }
                    catch (System.Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }
                };
            }
        }

        /// <summary>
        /// Listeners receive the whole list after a score change, so they can work on all skills at
        /// once.
        /// </summary>
        public delegate void ShowSumEvent(List<SkillScoreModel> list);
    }
}
