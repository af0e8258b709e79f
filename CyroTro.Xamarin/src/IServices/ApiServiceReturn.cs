/*
 * Carries the outcome of an API call: a success flag, message text and connection status. It can
 * also be filled from a JSON reply.
 */
namespace CyroTro.Xamarin.IServices
{
    public class ApiServiceReturn
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public ConnectionStatusEnum ConnectionStatus = ConnectionStatusEnum.OK;

        public static ApiServiceReturn Deserialize(string messageJSON)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiServiceReturn>(messageJSON);
        }
    }
}
