/*
 * Limits an Entry to MaxLength characters and, unless the text is exactly 10 characters long, to
 * digits only, by rewriting Text in its TextChanged handler.
 */
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace CRMMobile.Helpers.Behavior
{
    public class MaxLengthValidatorBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Defaults to 0, in which case the Substring below cuts any non-empty text to empty.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty =
            BindableProperty.Create("MaxLength", typeof(int), typeof(MaxLengthValidatorBehavior), 0, BindingMode.OneWay);
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += Bindable_TextChanged;
        }

        private void Bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue == null)
            {
                return;
            }
            // At equal length the Substring is unchanged. Each assignment raises TextChanged
            // again.
            if (e.NewTextValue.Length >= MaxLength)
            {
                ((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
            }
            // The pattern matches empty or all-digit text. Both checks read e.NewTextValue, not
            // the already-cut text. Example: "12a" (length 3) is not all digits, so its last
            // character is dropped to give "12", while a 10-character value passes even with
            // non-digits.
            if (!Regex.IsMatch(e.NewTextValue, @"^(?:\d+?\d*)?$") && e.NewTextValue.Length != 10)
            {
                var val = e.NewTextValue.Length - 1;
                if (val >= 0)
                {
                    ((Entry)sender).Text = e.NewTextValue.Remove(val);
                }
            }
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= Bindable_TextChanged;
        }
    }
}
