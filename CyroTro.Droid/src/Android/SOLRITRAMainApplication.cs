/*
 * Keeps the CurrentActivity plugin pointed at the foreground activity. On create, the application
 * registers itself as its own activity lifecycle listener and initializes the plugin. It then
 * hands each activity to the plugin as that activity is created, started or resumed. Subclasses
 * may override the virtual callbacks; the empty ones do nothing.
 */
using System;
using Android.App;
using Android.OS;

namespace CyroTro.Android
{
	public abstract class SOLRITRAMainApplication : global::Android.App.Application, global::Android.App.Application.IActivityLifecycleCallbacks
    {
        public SOLRITRAMainApplication(global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transer) : base(handle, transer) { }

		public override void OnCreate()
		{
			base.OnCreate();
			// Registering this instance means the callbacks below fire for every activity of the
			// process until OnTerminate unregisters the same instance.
			RegisterActivityLifecycleCallbacks(this);
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this);
		}

        public override void OnTerminate()
        {
            base.OnTerminate();
			UnregisterActivityLifecycleCallbacks(this);
		}

		/// <summary>
		/// An override that skips the base call stops the plugin from seeing that activity.
		/// </summary>
		public virtual void OnActivityCreated(Activity activity, Bundle savedInstanceState)
		{
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
		}

		public virtual void OnActivityDestroyed(Activity activity)
        {
        }

        public virtual void OnActivityPaused(Activity activity)
        {
        }

        public virtual void OnActivityResumed(Activity activity)
		{
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
		}

        public virtual void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public virtual void OnActivityStarted(Activity activity)
		{
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
		}

        public virtual void OnActivityStopped(Activity activity)
        {
        }
	}
}
