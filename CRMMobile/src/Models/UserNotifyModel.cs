/*
 * Holds one user notification as exchanged with the notification API through Newtonsoft.Json, with
 * its identifiers, title, text, audit fields and display hints such as class, image and color.
 */
using System;
using Newtonsoft.Json;



namespace CRMMobile.Models
{
    public partial class UserNotifyModel
    {
        public long? IdSequece { get; set; }
        public int TableHistoryId { get; set; }
        public int NotificationTypeId { get; set; }
        public int TableReferenceId { get; set; }
        
        public string UserId { get; set; }
        public string Title { get; set; }
        // informa o tipo a mensagem
        public int TypeMessage { get; set; }

        /// <summary>
        /// This value is computed only for the app and kept out of the JSON. A notification is
        /// readable when TableHistoryId is zero or negative, so 0 gives true and 5 gives false.
        /// </summary>
        [JsonIgnore]
        public bool IsReadEnable => TableHistoryId <= 0;

        /// <summary>
        /// The text travels under the JSON key message, not Description.
        /// </summary>
        [JsonProperty("message")]
        public string Description { get; set; }
        
        public long? CreateBySequenceId { get; set; }
        public string CreateBy { get; set; }

        public DateTime ChangeDate { get; set; }

        public long? ChangeBySequenceId { get; set; }
        public string ChangeBy { get; set; }
        
        public string  NotificationClass { get; set; }
        public string ImageNotify { get; set; }
        public string ColorNotify { get; set; }

        // 0 - zerada - NÃO TEM NENHUM
        // 1 - pode configurar - TEM PARAMETROS
        // 2 - botão de acesso - TEM A FUNÇÃO RODAR
        public int TypeAction { get; set; } = 0;
    }
}
