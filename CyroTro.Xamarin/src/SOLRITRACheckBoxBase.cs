/*
 * Base grid for checkbox controls, with one auto-sized cell. IsChecked is bindable, and each
 * change calls the subclass's SetVisible. Subscribing to CheckChanged attaches a tap recognizer. A
 * tap awaits a shared animation, then flips IsChecked and raises CheckChanged on the main thread.
 */
using System;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public abstract class SOLRITRACheckBoxBase : Grid
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create("IsChecked", typeof(bool), typeof(SOLRITRACheckBoxBase), false, BindingMode.TwoWay, null, OnCheckedPropertyChanged, OnCheckedPropertyChanging);

        protected abstract void SetVisible(bool value);
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); SetVisible(value); }
        }
        private event EventHandler _CheckChanged;
        public event EventHandler CheckChanged
        {
            add
            {
                // Each added handler attaches its own TapGestureRecognizer.
                _CheckChanged += value;
                AddEventTapped();
            }
            remove
            {
                _CheckChanged -= value;
                // Removing any one handler clears every gesture recognizer on the grid, including
                // those attached for other handlers.
                RemoveEventTapped();
            }
        }
        public SOLRITRACheckBoxBase()
        {
            RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
        }
        /// <summary>
        /// Routes bindable-property changes through the CLR setter so that bindings and XAML also
        /// call SetVisible. The repeated SetValue sees an equal value and raises no further change,
        /// which ends the loop.
        /// </summary>
        protected static void OnCheckedPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            ((SOLRITRACheckBoxBase)bindable).IsChecked = (bool)newvalue;
        }
        protected static void OnCheckedPropertyChanging(BindableObject bindable, object oldvalue, object newvalue)
        {
        }
        protected void AddEventTapped()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += TapGestureRecognizer_Tapped;
            GestureRecognizers.Add(tap);
        }
        protected void RemoveEventTapped()
        {
            GestureRecognizers.Clear();
        }
        protected async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // IsAnimate is a static flag shared by all controls, so taps on any of them are
            // ignored while one animation runs. The finally block resets it even if Execute
            // throws.
            if (!SOLRITRAAnimateButton.IsAnimate)
            {
                SOLRITRAAnimateButton.IsAnimate = true;
                try
                {
                    await SOLRITRAAnimateButton.Execute(this);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsChecked = !IsChecked;
                        // Handlers get EventArgs.Empty and must read IsChecked to learn the new
                        // state.
                        _CheckChanged?.Invoke(this, EventArgs.Empty);
                    });
                }
                finally
                {
                    SOLRITRAAnimateButton.IsAnimate = false;
                }
            }
        }
    }
}
