/*
 * Sends HTTP requests through HttpClient and returns the raw response body as a string.
 * RestFullRequest sends the constructor's username and password as Basic credentials, adds
 * optional Access-Token and Accept-Language headers, and for POST sends a JSON body built from a
 * string dictionary. ServiceRequest sends a caller-built JSON string with a fixed tz header and no
 * credentials. GetAuthToken makes a client-credentials token request and reads ClientId,
 * ClientSecret and AccessTokenUrl, so those properties must be set before it runs.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;

namespace HttpClientHandler
{
    public enum AuthorizationType
    {
        Basic,
        OAuth,
        NTLM
    }
    public enum HttpRequestType
    {
        POST,
        GET
    }

    public interface IHttpClientController
    {
        Task<string> RestFullRequest
        (
            string url, 
            Dictionary<string, string> parameters = null,
            HttpRequestType requestType = HttpRequestType.GET, 
            string accessToken = "", 
            string language = ""
        );

        Task<string> ServiceRequest
        (
            string url, 
            string jsonContent, 
            HttpRequestType requestType = HttpRequestType.GET
        );

    }

    public class HttpClientController : IHttpClientController
    {
        private string username = "";
        private string password = "";
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string AccessTokenUrl { get; set; }
        public AuthorizationType AuthorizationType { get; set; }

        public HttpClientController(string username, string password)
        {
            this.username = username;
            this.password = password;
        }

        /// <summary>
        /// Builds a flat JSON object in which every value is a string, because JsonConvert.ToString
        /// quotes and escapes each key and value: {a:1, b:x} becomes {"a":"1","b":"x"}, and an
        /// empty dictionary becomes "{}".
        /// </summary>
        private string FromDictionaryToJson(Dictionary<string, string> dictionary)
        {
            const string format = "{0}:{1}";
            var parts = from kvp in dictionary
                        select string.Format(format, JsonConvert.ToString(kvp.Key), JsonConvert.ToString(kvp.Value));
            return "{" + string.Join(",", parts) + "}";
        }
        private string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        /// Exceptions are caught, and their message is stored in Response.ErrorReason. IsSucceeded
        /// becomes true only when the body holds a non-empty access_token. A body that deserializes
        /// to null makes the method return null.
        /// </summary>
        private async Task<AuthToken> GetAuthToken()
        {
            var response = new AuthToken();

            try
            {
                // A null or relative AccessTokenUrl throws here, and the catch below records the
                // error.
                var baseUrlUri = new Uri(AccessTokenUrl);
                
                // UrlEncode turns any ':' into %3A, so the colon joining ID and secret stays the
                // only separator.
                var clientIdEncoded = WebUtility.UrlEncode(ClientId);
                var clientSecretEncoded = WebUtility.UrlEncode(ClientSecret);

                string encodedCredentials = Base64Encode(string.Format("{0}:{1}", clientIdEncoded, clientSecretEncoded));
                HttpRequestMessage message = new HttpRequestMessage()
                {
                    Method = HttpMethod.Post,
                    RequestUri = new Uri(baseUrlUri, "oauth2/token"), // OAuth2
                    Content = new StringContent("grant_type=client_credentials&scope=openid")
                };

                // This overrides StringContent's default text/plain type so that the form body is
                // read as URL-encoded.
                message.Content.Headers.ContentType = new MediaTypeWithQualityHeaderValue("application/x-www-form-urlencoded") { CharSet = "UTF-8" };
                message.Headers.TryAddWithoutValidation("Authorization", string.Format("Basic {0}", encodedCredentials));

                HttpClient client = new HttpClient();
                var responseResult = await client.SendAsync(message);
                var responseContent = await responseResult.Content.ReadAsStringAsync();

                response = JsonConvert.DeserializeObject<AuthToken>(responseContent);

                // Error replies also deserialize without throwing, so success is judged by the
                // token field alone.
                if (response != null && !string.IsNullOrEmpty(response.AccessToken))
                {
                    response.Response.IsSucceeded = true;
                }
            }
            catch(Exception ex)
            {
                response.Response.IsSucceeded = false;
                response.Response.ErrorReason = ex.Message;
            }

            return response;
        }

        public async Task<string> RestFullRequest
        (
            string url, 
            Dictionary<string,string> parameters = null,
            HttpRequestType requestType = HttpRequestType.GET, 
            string accessToken = "", 
            string language = ""
        )
        {
            HttpClient client = new HttpClient();

            // basic auth
            string authParameter = string.Format("{0}:{1}", this.username, this.password);
            // The Basic header is always sent, even for empty credentials, which encode ":".
            var authorization = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(authParameter));

            // Any type other than POST is sent as GET.
            HttpRequestMessage message = new HttpRequestMessage(requestType == HttpRequestType.POST ? HttpMethod.Post : HttpMethod.Get, url);
            message.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            message.Headers.Authorization = new AuthenticationHeaderValue("Basic", authorization);

            if (!string.IsNullOrEmpty(accessToken))
            {
                message.Headers.Add("Access-Token", accessToken);
            }
            if (!string.IsNullOrEmpty(language))
            {
                message.Headers.Add("Accept-Language", language);
            }


            // Parameters become a JSON body only for POST. For GET they are dropped and are not
            // added to the URL.
            if (requestType == HttpRequestType.POST && parameters != null)
            {
                var postJson = FromDictionaryToJson(parameters);
                var jsonContent = new StringContent(postJson, Encoding.UTF8, "application/json");
                message.Content = jsonContent;
            }

            // A non-success status code does not throw, and its error body is returned as is.
            var responseResult = await client.SendAsync(message);
            return await responseResult.Content.ReadAsStringAsync();
        }

        public async Task<string> ServiceRequest(string url, string jsonContent, HttpRequestType requestType = HttpRequestType.GET)
        {
            try
            {
                HttpClient client = new HttpClient();
                HttpRequestMessage message = new HttpRequestMessage(requestType == HttpRequestType.POST ? HttpMethod.Post : HttpMethod.Get, url);
                message.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // Every request carries the same fixed tz header.
                message.Headers.Add("tz", "GMT+04:00");

                // jsonContent is used only for POST.
                if (requestType == HttpRequestType.POST)
                {
                    var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");
                    message.Content = content;
                }
                // The status code is not checked, so an error body is returned like any other.
                var responseResult = await client.SendAsync(message);
                return await responseResult.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
