/*
 * Builds a camera overlay as a one-column grid of three rows. Semi-transparent black bands fill
 * the top and bottom rows and frame the taller middle row, across which a thin red line is
 * centred. White labels lie over the bands, and a flash button sits in the top-right corner,
 * hidden until ShowFlashButton is set; its clicks are passed on through FlashButtonClicked.
 * TopText, BottomText and ShowFlashButton read and write the child views directly.
 */
using System;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Camada sobre a câmera: faixas escuras acima e abaixo da área de leitura, a linha vermelha
    /// no meio, os textos e o botão do flash.
    /// </summary>
    public class SOLRITRABarCodeOverlay : Grid
    {
        public delegate void FlashButtonClickedDelegate(Button sender, EventArgs e);

        public event FlashButtonClickedDelegate FlashButtonClicked;

        public BoxView boxViewRedLine { get; }
        public Label labelTopText { get; }
        public Label labelBottomText { get; }
        public Button buttonFlash { get; }

        public string TopText
        {
            get { return labelTopText.Text; }
            set { labelTopText.Text = value; }
        }

        public string BottomText
        {
            get { return labelBottomText.Text; }
            set { labelBottomText.Text = value; }
        }

        public bool ShowFlashButton
        {
            get { return buttonFlash.IsVisible; }
            set { buttonFlash.IsVisible = value; }
        }

        public SOLRITRABarCodeOverlay()
        {
            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            RowSpacing = 0;
            ColumnSpacing = 0;
            // Star heights 1, 2 and 1 with zero spacing: on an overlay 800 units tall, each band
            // gets 200 and the reading row gets 400.
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            Children.Add(new BoxView { Color = Color.Black, Opacity = 0.7 }, 0, 0);
            Children.Add(new BoxView { Color = Color.Black, Opacity = 0.7 }, 0, 2);

            boxViewRedLine = new BoxView { Color = Color.Red, Opacity = 0.6, HeightRequest = 3, VerticalOptions = LayoutOptions.Center };
            Children.Add(boxViewRedLine, 0, 1);

            labelTopText = new Label { TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
            // This label is added after the band in the same cell, so it is drawn on top of it.
            Children.Add(labelTopText, 0, 0);

            labelBottomText = new Label { TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
            Children.Add(labelBottomText, 0, 2);

            buttonFlash = new Button { Text = Resx.LibResource.LabelFlash, IsVisible = false, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start };
            // The click is re-raised with the button itself as a typed sender; with no subscriber
            // a click does nothing.
            buttonFlash.Clicked += (sender, e) => FlashButtonClicked?.Invoke(buttonFlash, e);
            Children.Add(buttonFlash, 0, 0);
        }
    }
}
