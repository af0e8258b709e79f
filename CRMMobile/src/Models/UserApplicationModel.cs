/*
 * JSON models for a user's app registration and for a paged list of them; both Deserialize methods
 * return null instead of throwing.
 */
using Newtonsoft.Json;

namespace CRMMobile.Models
{
    public class UserApplicationModel
    {
        public string Id { get; set; }

        public string UserCode { get; set; }

        public string AppId { get; set; }

        public string Token { get; set; }

        public int DevicePlatform { get; set; }

        public static UserApplicationModel Deserialize(string resultJson)
        {
            try
            {
                // Null or empty input returns null without calling the parser; a parse error is
                // also reported as null, so callers must check for null.
                if (string.IsNullOrEmpty(resultJson))
                    return null;

                var resultProx = JsonConvert.DeserializeObject<UserApplicationModel>(resultJson);
                return resultProx;
            }
            catch
            {
                return null;
            }
        }
    }

    public class UserApplicationResult
    {
        public bool hasNext { get; set; }
        public UserApplicationModel[] items { get; set; }

        public static UserApplicationResult Deserialize(string resultJson)
        {
            try
            {
                // Unlike the single-item version, empty input goes straight to the parser, and its
                // errors are likewise turned into null.
                var data = JsonConvert.DeserializeObject<UserApplicationResult>(resultJson);
                return data;
            }
            catch
            {
                return null;
            }
        }
    }
}
