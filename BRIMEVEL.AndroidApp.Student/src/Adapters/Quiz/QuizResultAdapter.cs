/*
 * Lists quiz results with a title, description, optional score and a details button. Pressing the
 * button awaits the ItemClicked subscriber for that result's join entries. When some come back,
 * the button is swapped for a nested list built with QuizResultDetailAdapter. Tapping a nested row
 * calls the OpenResultAsync delegate with the join entry, whose Id has been overwritten with the
 * parent result's Id. Binding always returns a row to the collapsed state. Exceptions in
 * construction, binding and the details handler are logged through ErrorManager and not rethrown.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models.Quiz;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Student.Adapters.Quiz
{
    public class QuizResultAdapter : RecyclerView.Adapter
    {
        public List<QuizResultModel> Items;
        LayoutInflater inflater;

        /// <summary>
        /// Returns the join entries for a result. Because it is a Func event, with several
        /// subscribers only the last one's task is awaited.
        /// </summary>
        public event Func<QuizResultModel, Task<List<QuizJoinModel>>> ItemClicked;
        /// <summary>
        /// Public delegate field set by the owner; the holder calls it without awaiting the
        /// returned Task.
        /// </summary>
        public OpenResultAsyncHandler OpenResultAsync;
        private Context Context;

        public class QuizResultViewHolder : RecyclerView.ViewHolder
        {
            internal TextView tvTitle;
            internal TextView tvDesc;
            internal Button btnDetails;
            internal LinearLayout llScore;
            internal Button btnScore;
            internal LinearLayout llDetails;
            internal RecyclerView rvDetails;
            QuizResultAdapter Adapter;
            public QuizResultViewHolder(QuizResultAdapter adapter, View itemView) : base(itemView)
            {
                try
                {
                    Adapter = adapter;
                    tvTitle = itemView.FindViewById<TextView>(Resource.Id.tvTitle);
                    tvDesc = itemView.FindViewById<TextView>(Resource.Id.tvDescription);
                    btnDetails = itemView.FindViewById<Button>(Resource.Id.btnDetails);
                    // The details container field is filled from the rvMain id, and its visibility
                    // is toggled against btnDetails.
                    llDetails = itemView.FindViewById<LinearLayout>(Resource.Id.rvMain);
                    llScore = itemView.FindViewById<LinearLayout>(Resource.Id.llScore);
                    btnScore = itemView.FindViewById<Button>(Resource.Id.btnScore);
                    rvDetails = itemView.FindViewById<RecyclerView>(Resource.Id.rvDetails);

                    // Only the details button gets this font.
                    Typeface font = FontSystem.Get_iran_sans(itemView.Context);
                    btnDetails.Typeface = font;


                    btnDetails.Click += async (s, e) =>
                    {
                        try
                        {

                            var param = s as View;
                            // The sender is btnDetails, whose Tag OnBindViewHolder sets to the row
                            // position.
                            int position = (int)param.Tag;

                            var model = adapter.Items[position];

                            var joins = await adapter.ItemClicked?.Invoke(model);

                            // A null or empty result leaves the row collapsed with the details
                            // button still visible.
                            if (joins != null && joins.Any())
                            {
                                // Every join gets the result's Id, so if the result's Id is "q7"
                                // each nested row later passes "q7" as quizId to OpenResultAsync.
                                joins.ForEach(x => x.Id = model.Id);
                                FillRecyclerView(rvDetails, joins);
                            }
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
            /// <summary>
            /// Hides the details button, shows the container and gives the nested list a fresh
            /// vertical layout manager and a new detail adapter on each call.
            /// </summary>
            private void FillRecyclerView(RecyclerView rvDetails, List<QuizJoinModel> joins)
            {
                btnDetails.Visibility = ViewStates.Gone;
                llDetails.Visibility = ViewStates.Visible;
                var context = ItemView.Context;
                rvDetails.SetLayoutManager(new LinearLayoutManager(context, LinearLayoutManager.Vertical, false));
                var adapterDetail = new QuizResultDetailAdapter(context, joins);
                adapterDetail.ItemClicked += Adapter_Detail_ItemClicked;
                rvDetails.SetAdapter(adapterDetail);
            }

            private void Adapter_Detail_ItemClicked(QuizJoinModel obj)
            {
                // obj.Id holds the parent result's Id copied in the details handler, not the
                // join's own Id.
                Adapter.OpenResultAsync(obj.Id, obj);
            }
        }


        public override int ItemCount => Items.Count;

        public QuizResultAdapter(Context context, List<QuizResultModel> items)
        {
            Items = items;
            Context = context;
            inflater = LayoutInflater.From(context);
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {

            var itemView = inflater.Inflate(Resource.Layout.item_quiz_result, parent, false);
            var Viewholder = new QuizResultViewHolder(this, itemView);
            return Viewholder;
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {

                QuizResultViewHolder vholder = holder as QuizResultViewHolder;

                var item = Items[position];
                // The position goes on btnDetails, not the item view, because only the button's
                // handler reads it.
                vholder.btnDetails.Tag = position;

                vholder.tvTitle.Text = item.Title;
                vholder.tvDesc.Text = item.Description;
                vholder.btnDetails.Text = item.JoinBtnText;
                // A null or empty score hides the score area and clears its text, so a recycled
                // holder does not keep the previous row's score.
                if (string.IsNullOrEmpty(item.Score))
                {
                    vholder.llScore.Visibility = ViewStates.Gone;
                    vholder.btnScore.Text = "";
                }
                else
                {
                    vholder.llScore.Visibility = ViewStates.Visible;
                    vholder.btnScore.Text = item.Score;
                }

                // Resets to the collapsed state, because a holder that was expanded for one row
                // may be reused for another.
                vholder.btnDetails.Visibility = ViewStates.Visible;
                vholder.llDetails.Visibility = ViewStates.Gone;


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


        public delegate Task OpenResultAsyncHandler(string quizId, QuizJoinModel joinModel);



    }
}
