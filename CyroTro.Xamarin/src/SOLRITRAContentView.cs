using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyroTro.Xamarin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class SOLRITRAContentView : ContentView, INotifyPropertyChanged
    {
        public new event PropertyChangedEventHandler PropertyChanged
        {
            add { base.PropertyChanged += value; }
            remove { base.PropertyChanged -= value; }
        }
        /// <summary>
        /// Raises PropertyChanged for the calling member's name through the bindable object, so
        /// bindings see it too.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            OnPropertyChanged(propertyName);
        }
    }
}
