/*
 * iOS effect, registered as "OpacityEffect", that sets the native control to half opacity when
 * attached; detaching changes nothing back.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.iOS;
using Foundation;
using UIKit;
using CRMMobile;
using System.ComponentModel;
using CRMMobile.iOS;
using CRMMobile.iOS.ViewRenders;

[assembly: ExportEffect(typeof(OpacityEffect), "OpacityEffect")]
namespace CRMMobile.iOS.ViewRenders
{
    public class OpacityEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            try
            {
                // Any exception raised while setting the alpha is swallowed, so attaching the
                // effect never throws.
                Control.Alpha = (nfloat)0.5;
            }
            catch (Exception e)
            {

            }
        }

        protected override void OnDetached()
        {
        }

        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);
        }
    }
}
