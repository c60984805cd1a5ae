/*
 * Lists class sessions in a RecyclerView, one row per RollcallAndClassScore entry. Each row shows
 * the class title and id, place, date, start time and a user picture. The row is tinted red,
 * yellow or the colour in the field named green, depending on whether a roll call and score
 * details exist. Row taps are sent to the context when it implements IRollcallAndClassScore. Each
 * bind stores the row's position in view Tags so that shared handlers and the asynchronous picture
 * loader can tell which entry a reused view now shows.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Refractored.Controls;
using static AndroidX.RecyclerView.Widget.RecyclerView;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class RollcallAndClassScoreAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The receiver of row taps; the adapter only uses it when the context passed to the
        /// constructor implements it.
        /// </summary>
        public interface IRollcallAndClassScore
        {
            void OnRollcallAndClassScoreClick(RollcallAndClassScore model);
        }
        /// <summary>
        /// Rows index into this list directly and ItemCount follows its size, so it must not change
        /// without notifying the adapter.
        /// </summary>
        private List<RollcallAndClassScore> list;
        private LayoutInflater inflater;
        private IRollcallAndClassScore iRollcallAndClassScore;
        private Android.Graphics.Color green;
        private Android.Graphics.Color red;
        private Android.Graphics.Color yellow;
        private bool isApiBelow21;
        public RollcallAndClassScoreAdapter(Android.Content.Context context, List<RollcallAndClassScore> list)
        {
            try
            {
                this.list = list;
                inflater = LayoutInflater.From(context);
                // When the context does not implement the interface, this field stays null and a
                // row tap throws inside the click handler, which only logs it.
                if (context is IRollcallAndClassScore)
                {
                    iRollcallAndClassScore = (IRollcallAndClassScore)context;
                }

                green = new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.deep_pueple));
                yellow = new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.yellow));
                red = new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.red));
                // Read once here so that each bind can test it without querying the SDK level
                // again.
                isApiBelow21 = ((int)Build.VERSION.SdkInt) < 21;
            }
            catch
            {

            }
        }
        public override ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.Row_RollcallAndClassScore, parent, false);
            RollcallAndClassScoreViewHolder rollcallAndClassScoreViewHolder = new RollcallAndClassScoreViewHolder(this, view);
            return rollcallAndClassScoreViewHolder;
        }

        public override void OnBindViewHolder(ViewHolder holder, int position)
        {
            RollcallAndClassScoreViewHolder viewHolder;
            try
            {
                viewHolder = holder as RollcallAndClassScoreViewHolder;
                RollcallAndClassScore model = list[position];
                // Only below API 21 is a class title longer than 25 characters shrunk to 8 dip.
                // For example, a 30-character title on API 19 gets 8 dip, while the same title on
                // API 21 uses tvTime's size.
                if (isApiBelow21 && string.IsNullOrEmpty(model.ClassTitle) == false && model.ClassTitle.Length > 25)
                {
                    viewHolder.tvTitle.Text = model.ClassTitle + " - " + model.ClassId;
                    viewHolder.tvTitle.SetTextSize(Android.Util.ComplexUnitType.Dip, 8);
                }
                else
                {
                    // TextSize returns pixels, so it is applied with the Px unit. This also
                    // restores the normal size on a holder that earlier showed a shrunken title.
                    viewHolder.tvTitle.SetTextSize(Android.Util.ComplexUnitType.Px, viewHolder.tvTime.TextSize);
                    viewHolder.tvTitle.Text = model.ClassTitle + " - " + model.ClassId;
                }
                viewHolder.tvPlace.Text = model.PlaceTitle;
                // Date and start time go through ToPersianNumberIfNeed before display.
                viewHolder.tvEndDate.Text = model.PersianDate.ToPersianNumberIfNeed();
                viewHolder.tvTime.Text = model.StartTime.ToPersianNumberIfNeed();
                // The picture view carries the position the callback below compares against.
                viewHolder.ivUser.Tag = position;
                // The model keeps a reference to this row's picture view, so a view handed to a
                // reused holder may still be referenced by an older model.
                model.UserImageView = viewHolder.ivUser;
                // The callback can run after the holder has been rebound, so it may see a
                // different position in the picture view's Tag.
                Utils.SetBestUserPicture(model, (index) =>
                {
                    try
                    {
                        // The callback's index picks the list entry whose picture is loaded; the
                        // view captured at bind time is skipped if it now shows another row.
                        if ((int)viewHolder.ivUser.Tag != index)
                        {
                            return;
                        }
                        using (Bitmap bmp = list[index].Picture.ToBitmap())
                        {
                            // A picture that yields no bitmap shows the empty-photo drawable
                            // instead.
                            if (bmp == null)
                            {
                                viewHolder.ivUser.SetImageResource(Resource.Drawable.emty_photo);
                            }
                            else
                            {
                                viewHolder.ivUser.SetImageBitmap(bmp);
                            }
                        }
                    }
                    catch
                    {

                    }
                });

                // Read back by the itemView click handler to find the entry that was tapped.
                viewHolder.ItemView.Tag = position;
                // Rows alternate backgrounds: positions 0, 2, 4 use the even drawable and 1, 3, 5
                // the odd one.
                if ((position % 2) == 0)
                {
                    viewHolder.ItemView.SetBackgroundResource(Resource.Drawable.background_color_rollcall_score_row_even);
                }
                else
                {
                    viewHolder.ItemView.SetBackgroundResource(Resource.Drawable.background_color_rollcall_score_row_odd);
                }

                // Red means no roll call exists; yellow means a roll call exists but no score
                // detail; otherwise the row uses the field named green. Roll call is checked
                // first, so a row lacking both is red.
                if (model.ExistsRolCall == false)
                {
                    foreach (ImageView iv in viewHolder.ListImageViewsForColor)
                    {
                        // Each filter is cleared and set again on every bind, so a reused holder
                        // never keeps the previous row's colour. Icons use Multiply and the
                        // triangle background uses SrcIn.
                        iv.ClearColorFilter();
                        iv.SetColorFilter(red, PorterDuff.Mode.Multiply);
                    }

                    viewHolder.llTriangle.Background.ClearColorFilter();
                    viewHolder.llTriangle.Background.SetColorFilter(red, PorterDuff.Mode.SrcIn);
                    viewHolder.ivUser.BorderColor = red;
                }
                else if (model.ExistsScoreDetail == false)
                {
                    foreach (ImageView iv in viewHolder.ListImageViewsForColor)
                    {
                        iv.ClearColorFilter();
                        iv.SetColorFilter(yellow, PorterDuff.Mode.Multiply);
                    }

                    viewHolder.llTriangle.Background.ClearColorFilter();
                    viewHolder.llTriangle.Background.SetColorFilter(yellow, PorterDuff.Mode.SrcIn);
                    viewHolder.ivUser.BorderColor = yellow;
                }
                else
                {
                    foreach (ImageView iv in viewHolder.ListImageViewsForColor)
                    {
                        iv.ClearColorFilter();
                        iv.SetColorFilter(green, PorterDuff.Mode.Multiply);
                    }

                    viewHolder.llTriangle.Background.ClearColorFilter();
                    viewHolder.llTriangle.Background.SetColorFilter(green, PorterDuff.Mode.SrcIn);
                    viewHolder.ivUser.BorderColor = green;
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
        }

        public override int ItemCount => list.Count;

        /// <summary>
        /// Finds the row's views once and attaches a single click handler that reads its position
        /// from the sender's Tag at tap time.
        /// </summary>
        public class RollcallAndClassScoreViewHolder : ViewHolder
        {
            internal WelnenexTextView tvTitle;
            internal WelnenexTextView tvPlace;
            internal WelnenexTextView tvEndDate;
            internal WelnenexTextView tvTime;
            internal CircleImageView ivUser;
            internal List<ImageView> ListImageViewsForColor;
            internal LinearLayout llTriangle;

            public RollcallAndClassScoreViewHolder(RollcallAndClassScoreAdapter rollcallAndClassScoreAdapter, View itemView) : base(itemView)
            {
                try
                {
                    ivUser = itemView.FindViewById<CircleImageView>(Resource.Id.ivUser);
                    tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                    tvPlace = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvPlace);
                    tvEndDate = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvEndDate);
                    tvTime = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTime);
                    llTriangle = itemView.FindViewById<LinearLayout>(Resource.Id.llTriangle);
                    // In left-to-right layouts the triangle is mirrored by negating its horizontal
                    // offset and rotation; for example, a rotation of 45 becomes -45.
                    if (PreferencesManager.IsRtl == false)
                    {
                        llTriangle.TranslationX = llTriangle.TranslationX * -1;
                        llTriangle.Rotation = llTriangle.Rotation * -1;
                    }

                    itemView.Click += (s, e) =>
                    {
                        try
                        {
                            View viewTag = s as View;
                            // The cast works because OnBindViewHolder always stores an int
                            // position in ItemView.Tag before the row can be tapped.
                            int position = (int)viewTag.Tag;
                            rollcallAndClassScoreAdapter.iRollcallAndClassScore.OnRollcallAndClassScoreClick(rollcallAndClassScoreAdapter.list[position]);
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
                    // These four icons are the ones OnBindViewHolder tints by the row's roll call
                    // and score state.
                    ListImageViewsForColor = new List<ImageView>
                    {
                        itemView.FindViewById<ImageView>(Resource.Id.iv1),
                        itemView.FindViewById<ImageView>(Resource.Id.ivFlag),
                        itemView.FindViewById<ImageView>(Resource.Id.ivFlag2),
                        itemView.FindViewById<ImageView>(Resource.Id.ivLocation),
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
