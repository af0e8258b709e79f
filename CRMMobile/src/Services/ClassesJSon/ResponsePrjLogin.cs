/*
 * Json.NET shape of an API error body; LoginAsync reads only Message, while the detail fields stay
 * loosely typed as object.
 */
using Newtonsoft.Json;

namespace CRMMobile.Services.ClassesJSon
{
    public class ResponsePrjLogin
    {
        public static ResponsePrjLogin Deserialize(string messageJSON)
        {
            return JsonConvert.DeserializeObject<ResponsePrjLogin>(messageJSON);
        }
        public string Code { get; set; }
        public string Message { get; set; }
        public object DetailMessage { get; set; }
        public object HelpUrl { get; set; }
        public object Details { get; set; }
    }
}
