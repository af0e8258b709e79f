/*
 * Turns a StackLayout into a tappable area that plays a shared button animation before raising
 * Clicked.
 */
using System;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRAStackLayout : StackLayout
    {

        public event EventHandler Clicked
        {
            add
            {
                _clicked += value;
                // Each subscription adds its own tap recognizer, so n handlers mean n recognizers
                // on the layout.
                AddEventTapped();
            }
            remove
            {
                _clicked -= value;
                RemoveEventTapped();
            }
        }

        private event EventHandler _clicked;

        public SOLRITRAStackLayout()
        {
        }


        protected void AddEventTapped()
        {
            var gestureRecognizer = new TapGestureRecognizer();
            gestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            GestureRecognizers.Add(gestureRecognizer);
        }

        protected void RemoveEventTapped()
        {
            // Clears every recognizer on the layout, including those backing handlers that are
            // still subscribed.
            GestureRecognizers.Clear();
        }

        protected async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The static IsAnimate flag is shared, so taps are ignored while any such animation
            // runs. The finally block resets the flag even if the animation or a handler throws.
            if (_clicked != null && !SOLRITRAAnimateButton.IsAnimate)
            {
                SOLRITRAAnimateButton.IsAnimate = true;

                //Animação do botão
                try
                {
                    await SOLRITRAAnimateButton.Execute(this);

                    _clicked(this, e);
                }
                finally
                {
                    SOLRITRAAnimateButton.IsAnimate = false;
                }
            }
        }
    }
}
