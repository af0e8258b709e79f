using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;



namespace CRMMobile.Models
{
    /// <summary>
    /// Maps one notification from the service; "id" and "message" in the JSON fill NotificationId
    /// and Description, and the other properties bind by name.
    /// </summary>
    public class UserNotifyModel
    {
        public long? IdSequece { get; set; }
        public int TableHistoryId { get; set; }
        [JsonProperty("id")]
        public int NotificationId { get; set; }
        public int NotificationTypeId { get; set; }
        public int CompanyId { get; set; }
        public int TableReferenceId { get; set; }
        
        public string UserId { get; set; }
        public string Title { get; set; }
        // informa o tipo a mensagem
        public int TypeMessage { get; set; }

        [JsonIgnore]
        public bool IsReadEnable => TableHistoryId <= 0;

        [JsonIgnore]
        public bool ItemSelected { get; set; }

        [JsonProperty("message")]
        public string Description { get; set; }
        
        public int SendSituation { get; set; }
        public DateTime CreateDate { get; set; }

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

        public static UserNotifyModel Deserialize(string json)
        {
            // Dates in the payload are read as ISO 8601 text by the converter.
            JsonConverter[] converters = { new IsoDateTimeConverter() };
            return JsonConvert.DeserializeObject<UserNotifyModel>(json, converters);
        }

    }
}
