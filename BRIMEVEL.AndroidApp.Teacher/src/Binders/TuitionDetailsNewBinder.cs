/*
 * Writes a tuition details model into six view fields that the caller must assign before calling
 * Bind; the constructor stores only the context used for string resources. A null session count or
 * sum price leaves its view with null text and skips the appended label or unit.
 */
using Android.Content;
using Android.Widget;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using System;
using System.Text;

namespace BRIMEVEL.AndroidApp.Teacher.Binders
{
    class TuitionDetailsNewBinder
    {
        Context mContext;

        internal WelnenexTextView tvSessionCount;
        internal WelnenexTextView tvClassTitle;
        internal TextView tvClassCode;
        internal WelnenexTextView tvPrice;
        internal WelnenexTextView tvStatus;
        internal ImageView ivStatus;

        public TuitionDetailsNewBinder(Context mContext)
        {
            this.mContext = mContext;
        }

        public void Bind(BRIMEVEL.AndroidApp.Teacher.Models.TuitionDetailsNewModel model, string priceUnit)
        {
            // A count of 5 becomes the ToPersianNumber form of "5", then a space and the session
            // string.
            var sessionCount = model.SessionCount?.ToString()?.ToPersianNumber();
            if (!string.IsNullOrEmpty(sessionCount))
            {
                sessionCount = new StringBuilder()
                    .Append(sessionCount)
                    .Append(" ")
                    .Append(mContext.GetString(Resource.String.session))
                    .ToString();
            }

            tvSessionCount.Text = sessionCount;
            tvClassTitle.Text = model.ClassTitle;
            tvClassCode.Text = model.ClassID.ToString();

            // The long? cast drops any fraction while keeping null, and N0 adds group separators
            // with no decimals, so 1234567 becomes 1,234,567 in a comma culture before digit
            // conversion.
            var sumPriceSession = ((long?)model.SumPriceSession)?.ToString("N0")?.ToPersianNumber();
            if (!string.IsNullOrEmpty(sumPriceSession))
            {
                sumPriceSession = sumPriceSession+ " "+ priceUnit;
            }
            tvPrice.Text = sumPriceSession;
            tvStatus.Text = model.IsSubText;
            ivStatus.SetImageResource(model.IsSub ? Resource.Drawable.icon_tick : Resource.Drawable.icon_untick);
        }
    }
}
