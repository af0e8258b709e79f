/*
 * Session and user profile read from JSON with Newtonsoft.Json. The attributes map the JSON keys
 * to the property names: "token" to AccessToken, "sub" to UserName, "PersonName" to FullName, and
 * ".issued" and ".expires" to DateTime values. "exp" is read as a long number of seconds and
 * "expires_in" as an int. CustomerId has no attribute, so its JSON key is its own name.
 */
using Newtonsoft.Json;
using System;

namespace CRMMobile.Models
{
    public class UserInfo
    {
        [JsonProperty(PropertyName = "token")]
        public string AccessToken { get; set; }

        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { get; set; }

        [JsonProperty(PropertyName = "expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty(PropertyName = "exp")]
        public long ExpireSecond { get; set; }

        [JsonProperty(PropertyName = "sub")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = ".issued")]
        public DateTime Issued { get; set; }

        [JsonProperty(PropertyName = ".expires")]
        public DateTime Expires { get; set; }

        public int CustomerId { get; set; }

        [JsonProperty(PropertyName = "PersonWorkerId")]
        public int PersonWorkerId { get; set; }

        [JsonProperty(PropertyName = "SupervisorName")]
        public string SupervisorName { get; set; }

        [JsonProperty(PropertyName = "MunicipalityId")]
        public int MunicipalityId { get; set; }

        [JsonProperty(PropertyName = "SalesLocationId")]
        public int SalesLocationId { get; set; }

        /// <summary>
        /// Read as a string, not a number.
        /// </summary>
        [JsonProperty(PropertyName = "UserId")]
        public string UserId { get; set; }

        [JsonProperty(PropertyName = "PersonName")]
        public string FullName { get; set; }

        [JsonProperty(PropertyName = "ValueSegmentId")]
        public short ValueSegmentId { get; set; }

        [JsonProperty(PropertyName = "SalesPersonWorkerTypeEnum")]
        public string SalesPersonWorkerTypeEnum { get; set; }

    }
}
