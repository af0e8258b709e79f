/*
 * Shows one name and value pair as a grid row, with the name in the left 40 percent and the value
 * in the right 60 percent, both on white with 20 units of side padding, and a 1-unit grey rule
 * underneath. Nome and Valor are bindable, and both their setters and their change callbacks write
 * the text into the labels, so a value set from code or through a binding reaches the screen.
 */
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRANameValueCell : Grid
    {
        public Label lblNome { get; set; }
        public Label lblValor { get; set; }
        public ContentView contentViewNome { get; set; }
        public ContentView contentViewValor { get; set; }
        public BoxView boxView1 { get; set; }
        public BoxView boxView2 { get; set; }

        public string Nome
        {
            get { return (string)GetValue(NomeProperty); }
            // SetValue fires OnNomePropertyChanged when the value differs; that callback assigns
            // Nome again, but the second SetValue sees an equal value and raises nothing, so the
            // loop stops after one extra pass.
            set { SetValue(NomeProperty, value); lblNome.Text = value; }
        }

        public string Valor
        {
            get { return (string)GetValue(ValorProperty); }
            set { SetValue(ValorProperty, value); lblValor.Text = value; }
        }

        /// <summary>
        /// Bindings write through SetValue and skip the CLR setter, so in that case the change
        /// callback is what keeps lblNome current; the default is an empty string and bindings are
        /// two-way unless stated.
        /// </summary>
        public static readonly BindableProperty NomeProperty =
                BindableProperty.Create(
                       "Nome",
                       typeof(string),
                       typeof(SOLRITRANameValueCell),
                       string.Empty,
                       BindingMode.TwoWay,
                       propertyChanged: OnNomePropertyChanged);

        public static readonly BindableProperty ValorProperty =
                BindableProperty.Create(
                       "Valor",
                       typeof(string),
                       typeof(SOLRITRANameValueCell),
                       string.Empty,
                       BindingMode.TwoWay,
                       propertyChanged: OnValorPropertyChanged);

        public SOLRITRANameValueCell()
        {
            ColumnSpacing = 0;
            RowSpacing = 0;
            Padding = 0;
            // Star widths are proportional: on a 400-unit-wide cell the columns get 160 and 240.
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.4, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.6, GridUnitType.Star) });
            // Row 0 is the 60-unit content row; row 1, 1 unit high, holds the separator.
            RowDefinitions.Add(new RowDefinition() { Height = 60 });
            RowDefinitions.Add(new RowDefinition() { Height = 1 });

            lblNome = new Label()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 16,
                TextColor = Color.Black
            };

            contentViewNome = new ContentView()
            {
                BackgroundColor = Color.FromHex("#fff"),
                Padding = new Thickness(20, 0, 20, 0)
            };

            contentViewNome.Content = lblNome;
            Children.Add(contentViewNome, 0, 0);

            lblValor = new Label()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 16,
                TextColor = Color.Black
            };

            contentViewValor = new ContentView()
            {
                BackgroundColor = Color.FromHex("#fff"),
                Padding = new Thickness(20, 0, 20, 0)
            };

            contentViewValor.Content = lblValor;
            Children.Add(contentViewValor, 1, 0);

            // The two grey boxes fill row 1 across both columns to draw the divider line.
            boxView1 = new BoxView() { BackgroundColor = Color.FromHex("#999") };
            boxView2 = new BoxView() { BackgroundColor = Color.FromHex("#999") };

            Children.Add(boxView1, 0, 1);
            Children.Add(boxView2, 1, 1);
        }

        static void OnNomePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (SOLRITRANameValueCell)bindable;
            control.Nome = (string)newvalue;
        }

        static void OnValorPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (SOLRITRANameValueCell)bindable;
            control.Valor = (string)newvalue;
        }
    }
}
