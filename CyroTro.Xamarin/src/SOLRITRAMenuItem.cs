/*
 * Holds one menu entry's title, icon source, target page type and optional action; Titulo,
 * IconeSrc and Pagina raise PropertyChanged when set, so cells bound to them refresh.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CyroTro.Xamarin
{
    public class SOLRITRAMenuItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // With no subscribers the event is null, so raising it is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private string _titulo;
        public string Titulo
        {
            get { return _titulo; }
            set
            {
                _titulo = value;
                NotifyPropertyChanged("Titulo");
            }
        }

        private string _iconeSrc;
        public string IconeSrc
        {
            get { return _iconeSrc; }
            set
            {
                _iconeSrc = value;
                NotifyPropertyChanged("IconeSrc");
            }
        }

        private Type _pagina;
        /// <summary>
        /// Type of page to open; it must cast to SOLRITRAContentPage and have a public parameterless
        /// constructor.
        /// </summary>
        public Type Pagina
        {
            get { return _pagina; }
            set
            {
                _pagina = value;
                NotifyPropertyChanged("Pagina");
            }
        }

        /// <summary>
        /// Setting Action raises no change notice; when it is non-null, the menu tap runs it
        /// instead of navigating to Pagina.
        /// </summary>
        public Action Action { get; set; }
    }
}
