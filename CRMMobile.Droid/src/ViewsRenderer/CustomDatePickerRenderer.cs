/*
 * Replaces the Xamarin.Forms DatePicker dialog on Android with one whose OK and Cancel buttons
 * write back to the tracked element. OnElementChanged keeps the current DatePicker in _element,
 * and every dialog callback uses it. The dialog therefore relies on an element being attached when
 * it opens.
 */
using System;
using Android.Content;
using CRMMobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AApp = Android.App;

namespace CRMMobile.Droid.ViewsRenderer
{
    public class CustomDatePickerRenderer : DatePickerRenderer
    {
        protected DatePicker _element;

        public CustomDatePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                _element = null;
            }

            if (e.NewElement != null)
            {
                _element = e.NewElement;
            }

        }

        protected override AApp.DatePickerDialog CreateDatePickerDialog(int year, int month, int day)
        {
            var dateDialogue = new AApp.DatePickerDialog(Context, (o, e) =>
            {
                _element.Date = e.Date;
                ((IElementController)_element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);

            }, year, month, day);

            // OK is routed to OnOk, which reads the chosen date straight from the dialog's own
            // picker.
            dateDialogue.SetButton((int)DialogButtonType.Positive, Context.Resources.GetString(Android.Resource.String.Ok), OnOk);
            dateDialogue.SetButton((int)DialogButtonType.Negative, Context.Resources.GetString(Android.Resource.String.Cancel), OnCancel);
            return dateDialogue;
        }

        void OnCancel(object sender, DialogClickEventArgs e)
        {
            // Cancel leaves the element's date as it was and only drops focus.
            _element.Unfocus();
        }

        void OnOk(object sender, DialogClickEventArgs e)
        {
            var dateDialogue = (AApp.DatePickerDialog)sender;
            // Writing Date updates the Forms element before Unfocus, so focus handlers already see
            // the new value.
            _element.Date = dateDialogue.DatePicker.DateTime;
            _element.Unfocus();
        }
    }
}
