/*
 * Describes a filter button through settings and builds a new CustonButton from them each time
 * BtnButton is read. By default the button gets a click handler that toggles it between selected
 * and unselected colors, and it treats a white background as unselected. CustonButton keeps the
 * image in ImageSourceBkp and only shows it while selected. SelectButton and UnSelectButton set
 * the Selected flag to match.
 */
using System;
using Xamarin.Forms;
using static Xamarin.Forms.Button;

namespace CRMMobile.Services.Atendimento
{
    public class BtnSearch
    {
        public String Text { get; set; }

        public String FilterStatus { get; set; }

        public ButtonContentLayout.ImagePosition ImagePosition { get; set; }

        public ImageSource ImageSrc { get; set; } = "Check.png";
        public Color BorderColor { get; set; } = Color.FromHex("#00B28E");
        public Color TextColor { get; set; } = Color.FromHex("#00B28E");
        public Color BackgroundColor { get; set; } = Color.White;
        public Color TextColorSelected { get; set; } = Color.White;
        public Color BackgroundColorSelected { get; set; } = Color.FromHex("#00B28E");
        public bool SetEventSelected { get; set; } = true;
        /// <summary>
        /// Each read calls GetButton, so every access returns a different button with its own
        /// handler attached.
        /// </summary>
        public CustonButton BtnButton
        {
            get
            {
                return GetButton();
            }
        }
        public EventHandler CustomEvent { get; set; }
        private CustonButton GetButton()
        {
            CustonButton btn = new CustonButton();
            btn.Text = Text;
            // The "ButtonRegular" style must exist in the application resources. Properties
            // assigned after it override the values the style sets.
            btn.Style = (Style)Application.Current.Resources["ButtonRegular"];
            btn.BackgroundColor = BackgroundColor;
            btn.FontSize = 14;
            btn.HeightRequest = 40;
            btn.CornerRadius = 20;
           btn.ContentLayout = new ButtonContentLayout(ImagePosition, 10);
            btn.BorderColor = BorderColor;
            btn.BorderWidth = 1.3;
            btn.TextColor = TextColor;
            // The image goes into ImageSourceBkp, not ImageSource, so a new button shows no icon
            // until SelectButton copies it over.
            btn.ImageSourceBkp = ImageSrc;
            btn.HorizontalOptions = LayoutOptions.FillAndExpand;
            btn.Padding = new Thickness(10,1);
            btn.MinimumWidthRequest = 40;
            // A null or empty FilterStatus leaves the button's FilterStatus at its default.
            if(!string.IsNullOrEmpty(this.FilterStatus))
            {
                btn.FilterStatus = this.FilterStatus;
            }

            // Only one handler is attached. While SetEventSelected is true, which is the default,
            // CustomEvent is ignored even when set.
            if(SetEventSelected)
            {
                btn.Clicked += Btn_Clicked;
            }
            else if(CustomEvent != null)
            {
                btn.Clicked += CustomEvent;
            }

            return btn;
        }

        /// <summary>
        /// The branch depends on the button's current background color, not on Selected. A white
        /// background selects the button and any other color unselects it, so a non-white
        /// BackgroundColor makes every click take the unselect branch.
        /// </summary>
        private void Btn_Clicked(object sender, EventArgs e)
        {
            CustonButton button = sender as CustonButton;
            button.Selected = false;
            if(button.BackgroundColor == Color.White)
            {
                button.SelectButton(BackgroundColorSelected, TextColorSelected);
            }
            else
            {
                button.UnSelectButton(BackgroundColor, TextColor);
            }
        }
    }
    /// <summary>
    /// A Button that carries a selection flag, a filter value and a saved image that appears or
    /// clears along with selection.
    /// </summary>
    public class CustonButton : Button
    {
        public bool Selected { get; set; }
        public ImageSource ImageSourceBkp { get; internal set; }
        public void SelectButton(Color backGroundColor, Color textColorSelected)
        {
            Selected = true;
            BackgroundColor = backGroundColor;
            TextColor = textColorSelected;
            this.ImageSource = ImageSourceBkp;
        }
        public void UnSelectButton(Color backGroundColor, Color textColor)
        {
            Selected = false;
            BackgroundColor = backGroundColor;
            TextColor = textColor;
            // Sets an empty image source so no icon shows while the button is unselected.
            this.ImageSource="";
        }

        public String FilterStatus { get; set; }
    }
}
