/*
 * Builds a scanning overlay with a square window in the middle, dark panels on both sides and a
 * red outline. The constructor places a three-column grid in row 1 of the base layout and gives
 * that row and the middle column one absolute size, which keeps the window square. The side
 * columns share the remaining width.
 */
using System;
using ZXing.Net.Mobile.Forms;
using Xamarin.Forms;
using ZXing;
using ZXing.Mobile;
using System.Linq;

namespace CyroTro.Xamarin
{
    public class RMSQRCodeOverlay : SOLRITRABarCodeOverlay
    {
        protected BoxView boxViewLeft { get; set; }
        protected BoxView boxViewRight { get; set; }
        protected Grid gridCenter { get; set; }
        protected BoxView lineRedTop { get; set; }
        protected BoxView lineRedBottom { get; set; }
        protected BoxView lineRedLeft { get; set; }
        protected BoxView lineRedRight { get; set; }

        public ColumnDefinition columnDefinitionCenter { get; set; }
        public string LibResources { get; private set; }

        public RMSQRCodeOverlay()
        {
            // The inherited red line is hidden; the four red edges built below outline the window
            // instead.
            boxViewRedLine.IsVisible = false;

            gridCenter = new Grid()
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            // Row 1 of the base grid is used here and indexed again when the height is set, so the
            // base layout must define at least two rows or RowDefinitions[1] throws.
            Children.Add(gridCenter, 0, 1);

            // The side length is four fifths of the shorter screen dimension, so the square fits
            // in either orientation: a 360 by 640 screen gives 288.
            var height = (Math.Min(SOLRITRADevice.GetScreenWidth(), SOLRITRADevice.GetScreenHeight()) * 4d / 5d);

            // With the row fixed to the same size as the middle column, the window is height by
            // height, and the star side columns split the rest, e.g. (360 - 288) / 2 = 36 each.
            RowDefinitions[1].Height = new GridLength(height, GridUnitType.Absolute);

            gridCenter.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            gridCenter.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }); // barra lateral esquerda
            gridCenter.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(height, GridUnitType.Absolute) }); // quadrado de leitura
            gridCenter.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }); // barra lateral direita

            boxViewLeft = new BoxView()
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Color = Color.Black,
                Opacity = 0.7,
            };


            boxViewRight = new BoxView()
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Color = Color.Black,
                Opacity = 0.7,
            };

            gridCenter.Children.Add(boxViewLeft, 0, 0);
            gridCenter.Children.Add(boxViewRight, 2, 0);


            // Each edge is 5 units thick; Start or End alignment pins it to one side of the window
            // cell while Fill stretches it along that side.
            lineRedTop = new BoxView()
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = 5.0,
                Color = Color.Red,
                Opacity = 0.7,
            };

            lineRedBottom = new BoxView()
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = 5.0,
                Color = Color.Red,
                Opacity = 0.5,
            };

            lineRedLeft = new BoxView()
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 5.0,
                Color = Color.Red,
                Opacity = 0.5,
            };

            lineRedRight = new BoxView()
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 5.0,
                Color = Color.Red,
                Opacity = 0.5,
            };


            // All four edges share column 1, row 0 and overlap only at the corners, because each
            // is aligned to a different side.
            gridCenter.Children.Add(lineRedTop, 1, 0);
            gridCenter.Children.Add(lineRedBottom, 1, 0);
            gridCenter.Children.Add(lineRedLeft, 1, 0);
            gridCenter.Children.Add(lineRedRight, 1, 0);

            labelBottomText.Text = Resx.LibResource.LabelEscaneandoQRCode;
        }

    }
}
