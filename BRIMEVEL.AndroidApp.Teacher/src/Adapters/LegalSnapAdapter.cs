/*
 * Shows a list of LegalSnapModel entries, copying seven fields into the text views of each row:
 * the two dates, teach price, session count, benefit, deduction and the total. Binding stores the
 * row position in the item view's Tag. The click handler, set up once per holder, reads that
 * position back and raises On_LS_Click with that row's model.
 */
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class LegalSnapAdapter : RecyclerView.Adapter
    {
        Context context;
        List<LegalSnapModel> lsnaps;
        LayoutInflater inflater;

        public event LS_Click On_LS_Click;

        public LegalSnapAdapter(Context context, List<LegalSnapModel> lsnaps)
        {
            this.context = context;
            this.lsnaps = lsnaps;
            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.li_legalsnap, parent, false);
            return new LegalSnapViewHolder(this, view);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                LegalSnapViewHolder viewHolder = holder as LegalSnapViewHolder;
                // The position is tagged first, so a click resolves against the row last bound to
                // this holder.
                viewHolder.ItemView.Tag = position;
                LegalSnapModel ls = lsnaps[position];

                viewHolder.tvFromDate.Text = ls.FromDate;
                viewHolder.tvToDate.Text = ls.ToDate;
                viewHolder.tvTeachPrice.Text = ls.TeachPrice;
                viewHolder.tvSessionCount.Text = ls.SessionCount;

                viewHolder.tvBenefits.Text = ls.Benefit;
                viewHolder.tvDeductions.Text = ls.Deduction;
                // The values are shown as given; no formatting or summing happens here.
                viewHolder.tvSumPrice.Text = ls.SumDaryafti;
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
            get { return lsnaps.Count; }
        }

        public class LegalSnapViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvFromDate, tvToDate;
            internal WelnenexTextView tvTeachPrice, tvSessionCount;
            internal WelnenexTextView tvBenefits, tvDeductions;
            internal WelnenexTextView tvSumPrice;
            public LegalSnapViewHolder(LegalSnapAdapter adapter, View itemView) : base(itemView)
            {
                try
                {
                    tvFromDate = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvFromDate);
                    tvToDate = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvToDate);
                    tvTeachPrice = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTeachPrice);
                    tvSessionCount = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvSessionCount);
                    tvBenefits = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvBenefits);
                    tvDeductions = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvDeductions);
                    tvSumPrice = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvSumPrice);

                    // The position is read from the Tag at click time rather than captured,
                    // because the holder is rebound to other rows. A position outside the list
                    // makes the indexer throw; the exception is logged and no event is raised.
                    itemView.Click += (s, e) =>
                    {
                        try
                        {
                            int position = itemView.Tag.ToInt(-1);
                            LegalSnapModel lsnap = adapter.lsnaps[position];
                            // Nothing happens when no handler is subscribed.
                            adapter.On_LS_Click?.Invoke(lsnap);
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

        /// <summary>
        /// Receives the clicked row's model.
        /// </summary>
        public delegate void LS_Click(LegalSnapModel ls);
    }
}
