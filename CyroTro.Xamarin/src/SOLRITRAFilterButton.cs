/*
 * Holds a filter button's name, text, selection flag and style for data binding; only a change to
 * the style raises PropertyChanged, so bound views see no later changes to name, text or
 * selection.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
namespace CyroTro.Xamarin
{
    public class SOLRITRAFilterButton  : INotifyPropertyChanged
    {
       
        public string ButtonName { get; set; } = string.Empty;
        public string ButtonText { get; set; } = string.Empty;
        public bool ButtonSelected { get; set; }

       
        private Style _btnStyle;
        public Style ButtonStyle
        {
            get => _btnStyle;
            set {
                _btnStyle = value;
                NotifyPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

       

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so ButtonStyle's setter reports
        /// "ButtonStyle" without passing it.
        /// </summary>
        void NotifyPropertyChanged([CallerMemberName] string propertyName="")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


    }
}
