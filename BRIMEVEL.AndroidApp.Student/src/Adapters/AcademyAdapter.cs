/*
 * Shows a list of AcademyModel items in a RecyclerView, one row per academy with its name and
 * logo, and reports a tapped academy through the OnClick event. OnCreateViewHolder inflates a row
 * and builds an AcademyViewHolder, which attaches the row's click handler once. OnBindViewHolder
 * fills the row and stores its list position in the row view's Tag. The click handler reads that
 * Tag back to find the academy in the Academies list, which the whole adapter shares.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Refractored.Controls;
using System;
using System.Collections.Generic;
using Console = System.Console;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{

    public class AcademyAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Holds a row's two child views. The click handler is attached in the constructor, which
        /// runs once per created row view, so a recycled row keeps a single handler.
        /// </summary>
        public class AcademyViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvAcademyName;
            internal _BaseCircleImageView ivAcademyLogo;


            public AcademyViewHolder(AcademyAdapter adapter, View itemView) : base(itemView)
            {
                tvAcademyName = itemView.FindViewById<WelnenexTextView>(Resource.Id.ClgrdenterName);
                ivAcademyLogo = itemView.FindViewById<_BaseCircleImageView>(Resource.Id.ivGreset);

                itemView.Click += (s, e) =>
                {
                    var view = s as View;
                    // The Tag holds the position written by the latest OnBindViewHolder, so a
                    // click relies on binding having run for this row.
                    var position = (int)view.Tag;

                    adapter.OnClick?.Invoke(adapter.Academies[position]);
                };
            }
        }

        List<AcademyModel> Academies;
        private LayoutInflater inflater;

        public delegate void OnClickEvent(AcademyModel academy);

        public event OnClickEvent OnClick;
        public AcademyAdapter(Android.Content.Context context, List<AcademyModel> academies)
        {
            // The caller's list is kept by reference, so ItemCount and click lookups always read
            // its current contents.
            Academies = academies;
            inflater = LayoutInflater.From(context);

        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = inflater.Inflate(Resource.Layout.grd_academy_image, parent, false);

            AcademyViewHolder vh = new AcademyViewHolder(this, view);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            AcademyViewHolder vh = holder as AcademyViewHolder;
            var academy = Academies[position];

            vh.tvAcademyName.Text = academy.AcademyName;

            // Each branch sets an image, so a recycled row never keeps the previous academy's
            // logo. An academy without a usable bitmap gets the admin_men drawable.
            var bitmap = academy.AcademyLogo.ToBitmap();
            if (bitmap == null)
            {
                vh.ivAcademyLogo.SetImageResource(Resource.Drawable.admin_men);
            }
            else
            {
                vh.ivAcademyLogo.SetImageBitmap(bitmap);
            }


            // This is set on every bind so that the click handler sees the row's current position
            // after recycling.
            vh.ItemView.Tag = position;
        }

        public override int ItemCount
        {
            get { return Academies.Count; }
        }
    }
}
