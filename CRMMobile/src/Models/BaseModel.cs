/*
 * Base for bindable models: raises PropertyChanged and carries a ticket id, a connection status
 * and a message.
 */
using CRMMobile.ViewsModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CyroTro.Xamarin;
using CRMMobile.Resx;
using Newtonsoft.Json;

namespace CRMMobile.Models
{
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When the argument is omitted, CallerMemberName fills in the calling member's name;
        /// passing a name raises the event for another property.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public int TicketId { get; set; }

        public CyroTro.Xamarin.IServices.ConnectionStatusEnum ConnectionStatus = CyroTro.Xamarin.IServices.ConnectionStatusEnum.OK;

        public string Message { get; set; } = string.Empty;
    }
}
