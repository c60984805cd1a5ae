/*
 * Lists skills with titles and optional checkboxes, using a row layout chosen by the caller, so
 * layouts with or without a checkbox both work. Checking a box writes IsSelected into the model
 * and calls the optional actSkillsSelect callback. Tapping the row raises OnSkillClick with the
 * model. The holder finds the model through the position stored in the row's Tag when the row is
 * bound. Exceptions in binding, holder setup and handlers are logged through ErrorManager.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Models;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    class SkillsAdapter : RecyclerView.Adapter
    {
        public delegate void SkillClickEvent(SkillScoreModel model);
        public event SkillClickEvent OnSkillClick;
        Context context;
        public List<SkillScoreModel> listSkills;
        LayoutInflater inflater;
        /// <summary>
        /// The inflated layout should contain tvTitle. chkSkill may be absent, and every use checks
        /// it for null.
        /// </summary>
        int layoutId;
        /// <summary>
        /// Optional. When it is null, checkbox changes only update the model.
        /// </summary>
        Action actSkillsSelect;

        public SkillsAdapter(Context context, List<SkillScoreModel> skills, int layoutId, Action actSkillsSelect = null)
        {
            this.context = context;
            this.layoutId = layoutId;
            listSkills = skills;
            this.actSkillsSelect = actSkillsSelect;
            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(layoutId, parent, false);
            SkillsViewHolder vh = new SkillsViewHolder(this, view);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                SkillsViewHolder vh = holder as SkillsViewHolder;
                SkillScoreModel model = listSkills[position];

                vh.ItemView.Tag = position;

                vh.tvTitle.Text = model.SkillTitle;
                // Changing Checked raises CheckedChange. The Tag is set above, before this line,
                // so the handler writes the value back to this position's own model rather than to
                // the row's previous one. actSkillsSelect still runs in that case.
                if (vh.chkSkill != null)
                    vh.chkSkill.Checked = model.IsSelected;
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        public override int ItemCount { get { return listSkills.Count; } }

        #region view holder
        public class SkillsViewHolder : RecyclerView.ViewHolder
        {
            internal TextView tvTitle;
            internal CheckBox chkSkill;

            public SkillsViewHolder(SkillsAdapter adapter, View itemView) : base(itemView)
            {
                try
                {
                    tvTitle = itemView.FindViewById<TextView>(Resource.Id.tvTitle);
                    chkSkill = itemView.FindViewById<CheckBox>(Resource.Id.chkSkill);

                    // Layouts without a checkbox skip the listener. Their rows still respond to
                    // taps through the row click below.
                    if (chkSkill != null)
                    {
                        chkSkill.CheckedChange += (s, e) =>
                        {
                            try
                            {
                                int position = itemView.Tag.ToInt();
                                var model = adapter.listSkills[position];
                                // The model is changed in place. The list is the caller's own
                                // list, so the caller sees the new selection.
                                model.IsSelected = e.IsChecked;
                                adapter.actSkillsSelect?.Invoke();
                            }
                            catch (Java.Lang.Exception ex)
                            {
                                ErrorManager.AddLog(ex);
                            }
                            catch (Exception ex)
                            {
                                ErrorManager.AddLog(ex);
                            }
                        };
                    }

                    itemView.Click += (s, e) =>
                    {
                        try
                        {
                            // The Tag holds the int position set at bind time. ToInt converts it
                            // back for the lookup.
                            int position = itemView.Tag.ToInt();
                            var model = adapter.listSkills[position];
                            adapter.OnSkillClick?.Invoke(model);
                        }
                        catch (Java.Lang.Exception ex)
                        {
                            ErrorManager.AddLog(ex);
                        }
                        catch (Exception ex)
                        {
                            ErrorManager.AddLog(ex);
                        }
                    };
                }
                catch (Java.Lang.Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
                catch (Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
            }
        }
        #endregion
    }
}
