/*
 * Plain data objects that token and byte responses are deserialized into with Newtonsoft.Json.
 * Each carries a ResponseDataObject in which callers record success, an error number and an error
 * reason next to the payload.
 */
using Newtonsoft.Json;

namespace HttpClientHandler
{
    public class AuthToken : BaseDataObject
    {
        /// <summary>
        /// Response is created up front, so GetAuthToken can set IsSucceeded or ErrorReason on a
        /// fresh or deserialized token without a null check.
        /// </summary>
        public AuthToken()
        {
            Response = new ResponseDataObject();
        }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("expires_in")]
        public string ExpiresIn { get; set; }

        [JsonProperty("scope")]
        public string Scope { get; set; }
    }

    public class DataBytesDataObject : BaseDataObject
    {
        public byte[] DataBytes { get; set; }
        public string DataString { get; set; }
    }

    /// <summary>
    /// Response stays null unless a subclass constructor or a caller sets it.
    /// </summary>
    public class BaseDataObject
    {
        public ResponseDataObject Response { get; set; }
    }

    public class ResponseDataObject
    {
        public bool IsSucceeded = false;
        public int ErrorNo = 0;
        public string ErrorReason;
    }
}
