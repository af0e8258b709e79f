/*
 * Notification inbox entry mapped to the SQLite table HUSUARIONOTIFICACAO and parsed from API
 * JSON. SendSituation drives the read/unread background and ItemSelected drives the selection
 * image; each setter raises change events by hand, because the properties they affect are computed
 * or have silent setters. UserNotificationResult parses a page of entries, and ParamsSituation
 * pairs a user code with a SendSituation value.
 */
using CRMMobile.Resx;
using CRMMobile.Services.Notificacao;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CyroTro.Xamarin;
using SQLite;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CRMMobile.Models
{
    [Table("HUSUARIONOTIFICACAO")]
    public partial class UserNotifyModel : TicketKey
    {
        private bool _itemselected;
        /// <summary>
        /// Starts at 1, so a new entry shows the unread background until SendSituation is set above
        /// 1.
        /// </summary>
        private int _sendsituation = 1;
        private string _imageselect = NotificacaoClass.GetImageSelect(0);

        public int Id { get; set; }

        [JsonProperty("id")]
        public int NotificationId { get; set; }

        public string UserCode { get; set; }

        public string AppId { get; set; }

        public int SendSituation { get => _sendsituation;
            set
            {
                _sendsituation = value;
                // Only BackGroundColorRead is notified, because its value is computed from this
                // field.
                NotifyPropertyChanged("BackGroundColorRead");
            }
        }

        public string TitleMessage { get; set; }

        public string TextMessage { get; set; }

        public string MessageId { get; set; }

        public DateTime CreateDate { get; set; }

        public Color BackGroundColorRead
        {
            get
            {
                // Values above 1, which in CrmSendSituationEnum are Read and Hidden, give white; 0
                // and 1 give the tinted colour.
                return (SendSituation > 1) ? Color.FromHex("#FFFFFF") : Color.FromRgba(120, 154, 190, 25);
            }
        }
        /// <summary>
        /// JsonIgnore keeps selection state out of JSON in both directions.
        /// </summary>
        [JsonIgnore]
        public bool ItemSelected
        {
            get => _itemselected;
            set
            {
                _itemselected = value;
                // ImageSelect's own setter raises nothing, so both names are notified here after
                // the image is swapped.
                if (_itemselected)
                    ImageSelect = NotificacaoClass.GetImageSelect(2);
                else
                    ImageSelect = NotificacaoClass.GetImageSelect(0);
                NotifyPropertyChanged("ItemSelected");
                NotifyPropertyChanged("ImageSelect");
            }
        }

        public string ImageSelect
        {
            get => _imageselect;
            set
            {
                _imageselect = value;
            }
        }
        public System.Windows.Input.ICommand CheckedItem
        {
            get
            {
                // Each read returns a new Command that flips ItemSelected.
                return new Xamarin.Forms.Command(
                    execute: () => {
                        ItemSelected = !ItemSelected;
                    },
                    canExecute: () => true
                );
            }
        }

        public static UserNotifyModel Deserialize(string resultJson)
        {
            try
            {
                // IsoDateTimeConverter parses CreateDate; any failure becomes an ArgumentException
                // that carries only the original message.
                var data = JsonConvert.DeserializeObject<UserNotifyModel>(resultJson, new IsoDateTimeConverter());
                return data;
            }
            catch (Exception ex)
            {
                throw new ArgumentException(string.Format(AppResource.CrmErroDeseralizarRetornoAPI, ex.Message));
            }
        }
    }

    public class UserNotificationResult
    {
        public bool hasNext { get; set; }

        /// <summary>
        /// Starts as an empty list, so JSON without an items key yields an empty list instead of
        /// null.
        /// </summary>
        public List<UserNotifyModel> items { get; set; } = new System.Collections.Generic.List<UserNotifyModel>();

        public static UserNotificationResult Deserialize(string resultJson)
        {
            try
            {
                var data = JsonConvert.DeserializeObject<UserNotificationResult>(resultJson);
                return data;
            }
            catch (Exception ex)
            {
                throw new ArgumentException(string.Format(AppResource.CrmErroDeseralizarRetornoAPI, ex.Message));
            }
        }
    }

    public class ParamsSituation
    {
        public string UserCode { get; set; }
        public int SendSituation { get; set; }
    }
}
