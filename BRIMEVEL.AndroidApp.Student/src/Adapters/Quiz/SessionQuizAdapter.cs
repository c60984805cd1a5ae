/*
 * Lists a session's quizzes with a title, a description and a details button whose text comes from
 * the model. Binding stores the row position in the button's Tag. Pressing the button reads the
 * Tag back and raises ItemClicked with the model at that position in Items. No handler is attached
 * to the row itself. Exceptions from holder setup, binding and the click handler are logged
 * through ErrorManager and not rethrown.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models.Quiz;

namespace BRIMEVEL.AndroidApp.Student.Adapters.Quiz
{
    public class SessionQuizAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The caller's list reference; both ItemCount and the click handler read it directly.
        /// </summary>
        public List<SessionQuizModel> Items;
        LayoutInflater inflater;

        public class QuizViewHolder : RecyclerView.ViewHolder
        {
            internal TextView tvTitle;
            internal TextView tvDesc;
            internal Button btnDetails;
            /// <summary>
            /// The adapter is captured by the click lambda so it can reach Items and ItemClicked.
            /// </summary>
            public QuizViewHolder(SessionQuizAdapter adapter, View itemView) : base(itemView)
            {
                try
                {
                    tvTitle = itemView.FindViewById<TextView>(Resource.Id.tvTitle);
                    tvDesc = itemView.FindViewById<TextView>(Resource.Id.tvDescription);
                    btnDetails = itemView.FindViewById<Button>(Resource.Id.btnDetails);
                    Typeface font = FontSystem.Get_iran_sans(itemView.Context);
                    btnDetails.Typeface = font;
                    btnDetails.Click += (s, e) =>
                    {
                        try
                        {
                            var param = s as View;
                            // The sender is btnDetails, whose Tag OnBindViewHolder sets to the row
                            // position.
                            int position = (int)param.Tag;

                            // With no subscriber the null-conditional call does nothing.
                            adapter.ItemClicked?.Invoke(adapter.Items[position]);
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
        /// <summary>
        /// Raised only from the details button, with the model at the button's tagged position.
        /// </summary>
        public event Action<SessionQuizModel> ItemClicked;

        public override int ItemCount => Items.Count;

        public SessionQuizAdapter(Android.Content.Context context, List<SessionQuizModel> items)
        {
            Items = items;
            inflater = LayoutInflater.From(context);
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {

            // Each row is inflated from the item_quiz_result_session layout.
            var itemView = inflater.Inflate(Resource.Layout.item_quiz_result_session, parent, false);
            var Viewholder = new QuizViewHolder(this, itemView);
            return Viewholder;
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {

                QuizViewHolder vholder = holder as QuizViewHolder;

                var item = Items[position];
                // The click handler is attached once per holder, so the current position is kept
                // here to resolve the item at click time.
                vholder.btnDetails.Tag = position;

                vholder.tvTitle.Text = item.Title;
                vholder.tvDesc.Text = item.Description;
                vholder.btnDetails.Text = item.JoinBtnText;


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
}
