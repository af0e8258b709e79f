/*
 * Builds tab headers and pages from ItemSource, the XAML content property, and every change to
 * that collection rebuilds everything in MontarAbas. Each header goes into its own equal-width
 * column of one grid, with a tap that calls SetPosition. All tab contents share a single cell of
 * another grid, and only the selected one is visible. FooterTabs only reorders these two grids in
 * the outer StackLayout. SOLRITRATabItem supplies each header as an icon over a label, fed by its
 * bindable properties.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Abas: mostra o conteúdo da aba selecionada e a barra com o cabeçalho de cada aba, acima
    /// ou, com FooterTabs, abaixo do conteúdo. Tocar num cabeçalho seleciona a aba.
    /// </summary>
    [ContentProperty(nameof(ItemSource))]
    public class SOLRITRATabView : ContentView
    {
        public class PositionChangedEventArgs : EventArgs
        {
            public int OldPosition { get; set; }
            public int NewPosition { get; set; }
        }

        /// <summary>
        /// Raised by every SetPosition call, even one that keeps the same tab, but not by rebuilds.
        /// </summary>
        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        public ObservableCollection<SOLRITRATabItem> ItemSource { get; } = new ObservableCollection<SOLRITRATabItem>();

        /// <summary>
        /// Starts at 0, so the first tab added is the one shown.
        /// </summary>
        public int SelectedTabIndex { get; private set; }

        private readonly Grid conteudo = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
        private readonly Grid cabecalhos = new Grid { ColumnSpacing = 0 };
        private readonly StackLayout layout = new StackLayout { Spacing = 0 };
        private bool footerTabs;

        public bool FooterTabs
        {
            get { return footerTabs; }
            set
            {
                footerTabs = value;
                // Puts the headers above the content when the value is false, and below it when
                // true.
                layout.Children.Clear();
                layout.Children.Add(footerTabs ? conteudo : cabecalhos);
                layout.Children.Add(footerTabs ? cabecalhos : conteudo);
            }
        }

        public SOLRITRATabView()
        {
            // Goes through the setter so that the layout holds both grids before it becomes
            // Content.
            FooterTabs = false;
            Content = layout;
            ItemSource.CollectionChanged += (sender, e) => MontarAbas();
        }

        private void MontarAbas()
        {
            conteudo.Children.Clear();
            cabecalhos.Children.Clear();
            // Without this, each rebuild would add to the old columns: adding two tabs one by one
            // would leave three columns.
            cabecalhos.ColumnDefinitions.Clear();
            for (int i = 0; i < ItemSource.Count; i++)
            {
                // A per-iteration copy, because a lambda capturing i would see its final value,
                // ItemSource.Count, on every tap.
                int posicao = i;
                SOLRITRATabItem item = ItemSource[i];
                cabecalhos.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                cabecalhos.Children.Add(item.Header, i, 0);
                // Clears earlier taps so that repeated rebuilds don't stack handlers; this also
                // drops any recognizer the app put on the header.
                item.Header.GestureRecognizers.Clear();
                item.Header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SetPosition(posicao, true)) });
                conteudo.Children.Add(item);
                item.IsVisible = i == SelectedTabIndex;
            }
        }

        /// <summary>
        /// Shows the tab at position and raises PositionChanged with the previous position.
        /// </summary>
        public void SetPosition(int position, bool animate = false)
        {
            // Position is not range-checked: a value outside 0 to Count-1 hides every tab, yet it
            // is still stored and reported.
            int anterior = SelectedTabIndex;
            SelectedTabIndex = position;
            for (int i = 0; i < ItemSource.Count; i++)
                ItemSource[i].IsVisible = i == position;

            PositionChanged?.Invoke(this, new PositionChangedEventArgs { OldPosition = anterior, NewPosition = position });
        }
    }

    /// <summary>
    /// Uma aba do SOLRITRATabView: o conteúdo, com o ícone (PImage) e o texto do cabeçalho.
    /// </summary>
    public class SOLRITRATabItem : ContentView
    {
        public static readonly BindableProperty HeaderTextProperty =
            BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(SOLRITRATabItem), propertyChanged: (b, o, n) => ((SOLRITRATabItem)b).labelHeader.Text = (string)n);

        public static readonly BindableProperty HeaderIconProperty =
            BindableProperty.Create(nameof(HeaderIcon), typeof(ImageSource), typeof(SOLRITRATabItem), propertyChanged: (b, o, n) => ((SOLRITRATabItem)b).PImage.Source = (ImageSource)n);

        /// <summary>
        /// propertyChanged does not run for the default value, so the initial height of 12 comes
        /// from PImage's own HeightRequest.
        /// </summary>
        public static readonly BindableProperty HeaderIconSizeProperty =
            BindableProperty.Create(nameof(HeaderIconSize), typeof(double), typeof(SOLRITRATabItem), 12d, propertyChanged: (b, o, n) => ((SOLRITRATabItem)b).PImage.HeightRequest = (double)n);

        private readonly Label labelHeader = new Label { HorizontalTextAlignment = TextAlignment.Center };

        public Image PImage { get; } = new Image { HeightRequest = 12 };

        public View Header { get; }

        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        public ImageSource HeaderIcon
        {
            get { return (ImageSource)GetValue(HeaderIconProperty); }
            set { SetValue(HeaderIconProperty, value); }
        }

        public double HeaderIconSize
        {
            get { return (double)GetValue(HeaderIconSizeProperty); }
            set { SetValue(HeaderIconSizeProperty, value); }
        }

        public SOLRITRATabItem()
        {
            // Header is separate from the item's Content; MontarAbas places this same view in the
            // header grid on each rebuild.
            Header = new StackLayout { Spacing = 2, Padding = 4, Children = { PImage, labelHeader } };
        }
    }
}
