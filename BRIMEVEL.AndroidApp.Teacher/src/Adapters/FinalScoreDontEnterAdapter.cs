/*
 * Lists FinalScoreDontEnter entries as cards showing the class title and id, the end date and a
 * user picture. Each card is tinted green when its final score is entered and red when it is not.
 * The constructor resolves both colors once, and it keeps the context as the click listener only
 * when the context implements IFinalScoreDontEnter. Binding stores the row position in the Tags of
 * the item view and the picture. The click handler reads the item Tag to pick the model, and the
 * picture callback compares the picture Tag with its index to skip rows the holder no longer
 * shows.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Refractored.Controls;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    class FinalScoreDontEnterAdapter : RecyclerView.Adapter
    {
        List<FinalScoreDontEnter> list;
        /// <summary>
        /// Set only when the context implements the interface; it is the single receiver of row
        /// clicks.
        /// </summary>
        IFinalScoreDontEnter iFinalScoreDontEnter;
        LayoutInflater inflater;
        Android.Graphics.Color green;
        Android.Graphics.Color red;

        /// <summary>
        /// Errors while reading the colors or creating the inflater are swallowed without being
        /// logged.
        /// </summary>
        public FinalScoreDontEnterAdapter(Context context, List<FinalScoreDontEnter> list)
        {
            try
            {
                this.list = list;
                inflater = LayoutInflater.From(context);
                if (context is IFinalScoreDontEnter clk)
                {
                    iFinalScoreDontEnter = clk;
                }
                green = new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.colorGreenChecked));
                red = new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.colorRed));
            }
            catch
            {
            }
        }

        public override int ItemCount
        {
            get { return list.Count; }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.li_final_score_dont_enter, parent, false);
            return new FinalScoreDontEnterViewHolder(this, view);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                Android.Graphics.Color color;
                FinalScoreDontEnterViewHolder viewHolder = holder as FinalScoreDontEnterViewHolder;
                FinalScoreDontEnter finalScoreDontEnter = list[position];

                // The title takes the end date's pixel size, so both lines render at the same
                // size.
                viewHolder.tvTitle.SetTextSize(ComplexUnitType.Px, viewHolder.tvEndDate.TextSize);
                viewHolder.tvTitle.Text = finalScoreDontEnter.ClassTitle + " - " + finalScoreDontEnter.ClassId;
                viewHolder.tvEndDate.Text = finalScoreDontEnter.ClassEndDate.ToPersianNumberIfNeed();

                // The picture is tagged with its position before the load starts, so the callback
                // can tell whether the holder was rebound in the meantime.
                viewHolder.ivUser.Tag = position;

                // The model keeps a reference to this holder's image view.
                finalScoreDontEnter.UserImageView = viewHolder.ivUser;
                Utils.SetBestUserPicture(finalScoreDontEnter, (index) =>
                {
                    try
                    {
                        // The view captured at bind time is skipped if it now shows another row.
                        if ((int)viewHolder.ivUser.Tag != index)
                        {
                            return;
                        }
                        using Bitmap bitmap = list[index].Picture.ToBitmap();
                        // A picture that gives no bitmap falls back to the default user drawable.
                        if (bitmap == null)
                        {
                            viewHolder.ivUser.SetImageResource(Resource.Drawable.user);
                        }
                        else
                        {
                            viewHolder.ivUser.SetImageBitmap(bitmap);
                        }
                    }
                    catch
                    {
                    }
                });

                viewHolder.ItemView.Tag = position;

                // Even and odd positions alternate between two bordered backgrounds: position 0
                // gets the right-shadow drawable and position 1 the left-shadow one.
                if (position % 2 == 0)
                {
                    viewHolder.ItemView.SetBackgroundResource(Resource.Drawable.border_gray_right_shadow_rtl);
                }
                else
                {
                    viewHolder.ItemView.SetBackgroundResource(Resource.Drawable.border_gray_left_shadow_ltr);
                }

                // Both branches take the same steps with a different color. The icons are
                // multiplied by the color, the triangle background is painted in it with SrcIn,
                // and the picture border takes it. Clearing first drops the previous row's filter
                // on a recycled holder.
                if (finalScoreDontEnter.IsFinalScoreEntered)
                {
                    color = green;
                    foreach (var item in viewHolder.ListImageViewsForColor)
                    {
                        item.ClearColorFilter();
                        item.SetColorFilter(color, PorterDuff.Mode.Multiply);
                    }

                    viewHolder.llTriangle.Background.ClearColorFilter();
                    viewHolder.llTriangle.Background.SetColorFilter(color, PorterDuff.Mode.SrcIn);
                    viewHolder.ivUser.BorderColor = color;
                }
                else
                {
                    color = red;
                    foreach (var item in viewHolder.ListImageViewsForColor)
                    {
                        item.ClearColorFilter();
                        item.SetColorFilter(color, PorterDuff.Mode.Multiply);
                    }

                    viewHolder.llTriangle.Background.ClearColorFilter();
                    viewHolder.llTriangle.Background.SetColorFilter(color, PorterDuff.Mode.SrcIn);
                    viewHolder.ivUser.BorderColor = color;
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
        }

        public class FinalScoreDontEnterViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvTitle;
            internal WelnenexTextView tvEndDate;
            internal CircleImageView ivUser;
            internal LinearLayout llTriangle;
            internal List<ImageView> ListImageViewsForColor;

            public FinalScoreDontEnterViewHolder(FinalScoreDontEnterAdapter finalScoreDontEnterAdapter, View itemView) : base(itemView)
            {
                try
                {
                    ivUser = itemView.FindViewById<CircleImageView>(Resource.Id.ivUser);
                    tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                    tvEndDate = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvEndDate);
                    llTriangle = itemView.FindViewById<LinearLayout>(Resource.Id.llTriangle);
                    // In a left-to-right layout the triangle is mirrored by negating its offset
                    // and rotation. This runs once per created holder, not on each bind.
                    if (!PreferencesManager.IsRtl)
                    {
                        llTriangle.TranslationX *= -1;
                        llTriangle.Rotation *= -1;
                    }
                    ListImageViewsForColor = new List<ImageView>()
                    {
                        itemView.FindViewById<ImageView>(Resource.Id.ivClose),
                        itemView.FindViewById<ImageView>(Resource.Id.ivUserBorder),
                    };

                    // The clicked view's Tag gives the position set at bind time, and the model at
                    // that position goes to the listener.
                    itemView.Click += (s, e) =>
                    {
                        try
                        {
                            View view = s as View;
                            int index = (int)view.Tag;

                            finalScoreDontEnterAdapter.iFinalScoreDontEnter.OnFinalScoreDontEnterClick(finalScoreDontEnterAdapter.list[index]);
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
        /// Implemented by the hosting context to receive the clicked row's model.
        /// </summary>
        internal interface IFinalScoreDontEnter
        {
            void OnFinalScoreDontEnterClick(FinalScoreDontEnter model);
        }
    }
}
