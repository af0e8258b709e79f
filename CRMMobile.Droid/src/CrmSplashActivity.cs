/*
 * Shows a splash screen with the app label and a partly bold presentation text, then after about a
 * second opens MainActivity and closes itself. OnCreate fills both text views and starts a timer.
 * The timer's first Elapsed event stops it and hands control on, and NoHistory keeps the splash
 * out of the back stack.
 */
using Android.App;
using Android.OS;
using Android.Graphics;
using Android.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Content.PM;
using System;
using Android.Content;
using System.Threading;
using System.Timers;
using CRMMobile.Resx;

namespace CRMMobile.Droid
{
    [Activity(Icon = "@drawable/icon", MainLauncher = true, NoHistory = true, Theme = "@style/MyTheme.Splash")]
    public class CrmSplashActivity : Activity
    {
        /// <summary>
        /// Created and started in OnCreate and stopped in t_Elapsed, so it fires only once.
        /// </summary>
        System.Timers.Timer LocalTimer;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Set our view from the "splash" layout resource
            SetContentView(Resource.Layout.splash);            

            // Spaces in the app label become line breaks, so each word shows on its own line.
            FindViewById<TextView>(Resource.Id.text_splash_version).Text = PackageManager.GetPackageInfo(PackageName, 0).ApplicationInfo.LoadLabel(this.PackageManager).Replace(' ', '\n');

            SetTextApresentacao();

            LocalTimer = new System.Timers.Timer();
            LocalTimer.Interval = 1000; 
            LocalTimer.Elapsed += new ElapsedEventHandler(t_Elapsed);
            LocalTimer.Start();
        }

        private void SetTextApresentacao()
        {
            var textView = FindViewById<TextView>(Resource.Id.textView2);
            SpannableString spanString = new SpannableString(AppResource.CrmLabelApresentacao);
            // The bold spans cover fixed character ranges with an exclusive end, so the resource
            // text must be at least 53 characters long or SetSpan throws.
            spanString.SetSpan(new StyleSpan(TypefaceStyle.Bold), 0, 8, SpanTypes.ExclusiveExclusive);
            spanString.SetSpan(new StyleSpan(TypefaceStyle.Bold), 19, 27, SpanTypes.ExclusiveExclusive);
            spanString.SetSpan(new StyleSpan(TypefaceStyle.Bold), 38, 53, SpanTypes.ExclusiveExclusive);
            textView.SetText(spanString, TextView.BufferType.Spannable);
        }

        private void t_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, and stopping the timer first keeps it from
            // firing again and opening MainActivity a second time.
            LocalTimer.Stop();
            StartActivity(typeof(MainActivity));
            this.Finish();
        }
    }
}
