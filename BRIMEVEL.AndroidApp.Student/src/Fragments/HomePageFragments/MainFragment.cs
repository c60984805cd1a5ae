/*
 * Inflates frag_main and leaves its content to the host. Created fires once the view exists, and
 * OnBRIMEVELFragmentResume fires when the resume hook is called. Both pass the fragment's root
 * View as the sender and null event args.
 */
using Android.OS;
using Android.Views;
using System;

namespace BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments
{
    public class MainFragment : BRIMEVELFragment
    {
        public event EventHandler Created;

        public event EventHandler OnBRIMEVELFragmentResume;


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.frag_main, container, false);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            Created?.Invoke(View, null);
        }

        public override void BRIMEVELFragmentResume()
        {
            base.BRIMEVELFragmentResume();
            OnBRIMEVELFragmentResume?.Invoke(View, null);
        }

    }
}
