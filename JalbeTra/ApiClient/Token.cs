/*
 * Maps the JSON reply of the Token resource onto properties; the same object is stored as JSON in
 * secure storage. Expires is kept as server text and parsed with DateTime.TryParse wherever
 * validity is checked.
 */
using Newtonsoft.Json;

namespace JalbeTra.ApiClient
{
    public class Token
    {
        [JsonProperty(PropertyName = "expires_in")]
        public string ExpiresIn { get; set; }

        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { get; set; }

        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { get; set; }

        [JsonProperty(PropertyName = "userName")]
        public string UsernName { get; set; }

        [JsonProperty(PropertyName = ".issued")]
        public string Issued { get; set; }

        [JsonProperty(PropertyName = ".expires")]
        public string Expires { get; set; }

        [JsonProperty(PropertyName = "components")]
        public string Components { get; set; }

        /// <summary>
        /// Has no JsonProperty name, so it round-trips under its own name when the token is saved
        /// and read back; RemoveAuthTokenFromSecureStorage reads it to decide whether to keep the
        /// token.
        /// </summary>
        public bool RememberMe { get; set; }
    }
}
