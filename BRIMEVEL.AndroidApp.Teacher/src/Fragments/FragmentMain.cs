/*
 * Inflates an empty base layout and raises Created with the inflated view as sender before
 * returning it, so subscribers can fill in the content.
 */
using System;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Views;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{

    public class FragmentMain : Fragment
    {
        public event EventHandler Created;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var v = inflater.Inflate(Resource.Layout.lytfragmentemptybase, container, false);
            Created?.Invoke(v, null);
            return v;
        }
    }

}
