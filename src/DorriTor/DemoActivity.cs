/*
 * Activity that shows the demo_v1 layout, keeps a reference to its main LinearLayout, and logs
 * that layout's width and height to the console when the configuration changes.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;

namespace DorriTor
{
    [Activity(Label = "DemoActivity")]
    public class DemoActivity : Activity
    {
        LinearLayout mMainLayout = null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.demo_v1);

            // Kept in a field so OnConfigurationChanged can read the layout's current size.
            mMainLayout = FindViewById<LinearLayout>(Resource.Id.mxdemo_main_layout);
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            Console.WriteLine("OnConfigurationChanges  : {0}: {1}", mMainLayout.Width, mMainLayout.Height);
        }
    }
}
