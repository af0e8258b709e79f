/*
 * Builds a horizontal numeric stepper from a minus button, a framed numeric entry and a plus
 * button. The entry's text is two-way bound to Text, so button clicks, focus handlers and typing
 * all meet in that one string. Focus and blur parse the text again, round it to NumeroCasas
 * decimals and reformat it. The buttons step the value by one without rounding. All parsing and
 * formatting of numbers goes through SOLRITRADecimal.
 */
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Classe criada para funcionar como um Stepper mas visualmente ajustada ao padrão que queremos.
    /// </summary>
    public class SOLRITRAStepperCustom : StackLayout
    {
        public SOLRITRAButton BtnPlus { get; set; }
        public SOLRITRAButton BtnMinus { get; set; }
        public SOLRITRAEntryCustom EntValue { get; set; }
        public Frame FrmValue { get; set; }

        /// <summary>
        /// Clears the "+" text so the button shows only the image.
        /// </summary>
        public ImageSource SourceImagePlus
        {
            get { return BtnPlus.ImageSource; }
            set
            {
                BtnPlus.ImageSource = value;
                BtnPlus.Text = string.Empty;
            }
        }
        public ImageSource SourceImageMinus
        {
            get { return BtnMinus.ImageSource; }
            set
            {
                BtnMinus.ImageSource = value;
                BtnMinus.Text = string.Empty;
            }
        }

        /// <summary>
        /// The getter reads only the minus button. The setter copies the value to both buttons and
        /// the frame; for the frame, 8 becomes "8" and is parsed to 8f.
        /// </summary>
        public int CornerRadiusButton
        {
            get
            {
                return BtnMinus.CornerRadius;
            }
            set
            {
                BtnMinus.CornerRadius = BtnPlus.CornerRadius = value;
                FrmValue.CornerRadius = float.Parse(value.ToString());
            }
        }

        /// <summary>
        /// This also paints the value frame, so set BackgroundColorValue after this property if the
        /// frame should have a different color.
        /// </summary>
        public Color BackgroundColorButton
        {
            get { return BtnMinus.BackgroundColor; }
            set { BtnMinus.BackgroundColor = BtnPlus.BackgroundColor = FrmValue.BackgroundColor = value; }
        }

        public Color BackgroundColorValue
        {
            get { return FrmValue.BackgroundColor; }
            set { FrmValue.BackgroundColor = value; }
        }

        public static readonly BindableProperty StyleEntryProperty =
         BindableProperty.Create(nameof(StyleEntry), typeof(Style), typeof(SOLRITRAStepperCustom), default(Style), BindingMode.TwoWay);

        public Style StyleEntry
        {
            get
            {
                return (Style)GetValue(StyleEntryProperty);
            }
            set
            {
                SetValue(StyleEntryProperty, value);
            }
        }

        /// <summary>
        /// The default is computed once from GetStringByFormat(0, 2), whatever NumeroCasas is; the
        /// first focus or blur reformats the text using NumeroCasas.
        /// </summary>
        public static readonly BindableProperty TextProperty =
         BindableProperty.Create("Text", typeof(string), typeof(SOLRITRAStepperCustom), SOLRITRADecimal.GetStringByFormat(0, 2), BindingMode.TwoWay);

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// Used as the decimals argument to Math.Round and to the format calls; Math.Round throws
        /// for values outside 0 to 28.
        /// </summary>
        public static readonly BindableProperty NumeroCasasProperty =
            BindableProperty.Create(nameof(NumeroCasas), typeof(int), typeof(SOLRITRAStepperCustom), 0, BindingMode.TwoWay);

        public int NumeroCasas
        {
            get { return (int)GetValue(NumeroCasasProperty); }
            set { SetValue(NumeroCasasProperty, value); }
        }

        public SOLRITRAStepperCustom()
        {
            // One height shared by both buttons, the entry and its frame, so they line up.
            var heigth = 30;

            BtnPlus = new SOLRITRAButton() { Text = "+" };
            BtnMinus = new SOLRITRAButton() { Text = "-" };

            BtnPlus.HeightRequest = BtnMinus.HeightRequest = heigth;
            BtnPlus.WidthRequest = BtnMinus.WidthRequest = 35;
            BtnPlus.Padding = new Thickness(0);
            BtnMinus.Padding = new Thickness(0);
            BtnPlus.Margin = new Thickness(0);
            BtnMinus.Margin = new Thickness(0);
            BtnPlus.VerticalOptions = LayoutOptions.Start;
            BtnMinus.VerticalOptions = LayoutOptions.Start;
            BtnPlus.HorizontalOptions = LayoutOptions.Start;
            BtnMinus.HorizontalOptions = LayoutOptions.End;


            BtnPlus.Clicked += BtnPlus_Clicked;
            BtnMinus.Clicked += BtnMinus_Clicked;


            EntValue = new SOLRITRAEntryCustom();
            EntValue.Keyboard = Keyboard.Numeric;
            // Two-way, with this control as the source: changes to Text made by the buttons show
            // in the entry, and typing updates Text.
            EntValue.SetBinding(Entry.TextProperty, new Binding("Text", BindingMode.TwoWay, source: this));
            EntValue.SetBinding(StyleProperty, new Binding("StyleEntry", BindingMode.TwoWay, source: this));

            EntValue.HorizontalTextAlignment = TextAlignment.Center;
            EntValue.HorizontalOptions = LayoutOptions.FillAndExpand;
            EntValue.VerticalOptions = LayoutOptions.Start;
            EntValue.HeightRequest = heigth;
            EntValue.Padding = new Thickness(0, 10, 0, 0);
            EntValue.TextChanged += EntValue_TextChanged;
            EntValue.Unfocused += EntValue_Unfocused;
            EntValue.Focused += EntValue_Focused;

            FrmValue = new Frame();
            FrmValue.HeightRequest = heigth;
            FrmValue.Padding = new Thickness(0);
            FrmValue.Margin = new Thickness(0);
            FrmValue.HasShadow = false;
            FrmValue.VerticalOptions = LayoutOptions.Start;
            FrmValue.HorizontalOptions = LayoutOptions.FillAndExpand;

            StackLayout stkBoxValue = new StackLayout();
            stkBoxValue.Orientation = StackOrientation.Vertical;
            stkBoxValue.HorizontalOptions = LayoutOptions.FillAndExpand;
            stkBoxValue.VerticalOptions = LayoutOptions.Center;
            stkBoxValue.Padding = new Thickness(0);
            stkBoxValue.Children.Add(EntValue);
            FrmValue.Content = stkBoxValue;

            Orientation = StackOrientation.Horizontal;
            Padding = new Thickness(0);
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.StartAndExpand;
            Children.Add(BtnMinus);
            Children.Add(FrmValue);
            Children.Add(BtnPlus);
        }

        /// <summary>
        /// On focus, a zero value is cleared so the user types into an empty box. Any other value
        /// that parses is rounded and reformatted; for example, with NumeroCasas 2, 3.456 becomes
        /// 3.46 before formatting. Text that does not parse becomes a formatted zero.
        /// </summary>
        private void EntValue_Focused(object sender, FocusEventArgs e)
        {
            if (SOLRITRADecimal.TryParse(EntValue.Text, out decimal value))
            {
                if (value == 0)
                    Text = string.Empty;
                else
                    Text = SOLRITRADecimal.GetStringByFormat(System.Math.Round(value, NumeroCasas), NumeroCasas);
            }
            else
                Text = SOLRITRADecimal.GetStringByFormat(System.Math.Round(0m, NumeroCasas), NumeroCasas);
        }

        /// <summary>
        /// On blur, the text is normalized the same way. Empty or unparseable text, including a box
        /// cleared on focus, becomes a formatted zero.
        /// </summary>
        private void EntValue_Unfocused(object sender, FocusEventArgs e)
        {
            if (SOLRITRADecimal.TryParse(EntValue.Text, out decimal value))
            {
                Text = SOLRITRADecimal.GetStringByFormat(System.Math.Round(value, NumeroCasas), NumeroCasas);
            }
            else
                Text = SOLRITRADecimal.GetStringByFormat(System.Math.Round(0m, NumeroCasas), NumeroCasas);
        }

        private void EntValue_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Adds one to the current value without rounding, so 2.5 becomes 3.5. Text that does not
        /// parse leaves Text unchanged.
        /// </summary>
        private void BtnPlus_Clicked(object sender, System.EventArgs e)
        {
            if (SOLRITRADecimal.TryParse(Text, out decimal value))
            {

                value += 1;

                Text = SOLRITRADecimal.GetStringByFormat(value, NumeroCasas);
            }
        }

        /// <summary>
        /// Subtracts one only when the value is above zero, so 3 becomes 2 and 0 stays 0.
        /// Unparseable text is left as it is.
        /// </summary>
        private void BtnMinus_Clicked(object sender, System.EventArgs e)
        {
            if (SOLRITRADecimal.TryParse(Text, out decimal value))
            {
                if (value > 0)
                {
                    value -= 1;
                    Text = SOLRITRADecimal.GetStringByFormat(value, NumeroCasas);
                }
            }
        }
    }
}
