/*
 * Slider that snaps its value to multiples of StepValue, which defaults to 1 and binds one-way.
 */
using System;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRAPercentualSlider : Slider
    {
        public double StepValue
        {
            get { return (double)GetValue(CurrentStepValueProperty); }
            set { SetValue(CurrentStepValueProperty, value); }
        }

        public static readonly BindableProperty CurrentStepValueProperty =
            BindableProperty.Create(nameof(StepValue),
                                       typeof(double),
                                       typeof(SOLRITRAPercentualSlider),
                                       1.0,
                                       BindingMode.OneWay);

        public SOLRITRAPercentualSlider()
        {
            this.ValueChanged += OnSliderValueChanged;
        }

        void OnSliderValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Value / StepValue is rounded to a whole step and written back: with a step of 5,
            // 12.6 gives Math.Round(2.52) = 3, so 15. Writing the snapped value raises
            // ValueChanged again, but it then rounds to itself.
            var newStep = Math.Round(e.NewValue / StepValue);
            Value = newStep * StepValue;
        }
    }
}
