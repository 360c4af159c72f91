/*
 * Authenticates API calls with a bearer token, either one passed in directly or one fetched from
 * the server's Token resource with a username and password. BaseApiClient's request methods call
 * GetSecuredRestClient, which calls GenerateAuthorizationHeader. That method fetches a token
 * through GetAuthToken only while AuthString is still empty, then stores the header in AuthString
 * so later requests on the same instance reuse it. A missing, unparseable or expired token makes
 * GetSecuredRestClient throw UnauthorizedAccessException.
 */
using RestSharp;
using System.Threading.Tasks;
using RestSharp.Serializers.NewtonsoftJson;
using System.Linq;
using JalbeTra.Contracts.General;

namespace JalbeTra.ApiClient
{
    public class ApiClientBearerAuth : BaseApiClient
    {
       
        /// <summary>
        /// Credentials path: AuthString stays unset, so the first secured request triggers a token
        /// request.
        /// </summary>
        public ApiClientBearerAuth(string password,  string userName,
                                    string baseApiAddress) : base (baseApiAddress)
        {
            UserName = userName;
            Password = password;
        }

        /// <summary>
        /// Token path: the header is built here, so GenerateAuthorizationHeader returns true
        /// without contacting the Token resource.
        /// </summary>
        public ApiClientBearerAuth(string accessToken, string baseApiAddress) : base(baseApiAddress)
        {
            AuthString = "Bearer " + accessToken;
        }

        /// <summary>
        /// Posts a password grant as form parameters to the Token resource and deserializes the
        /// reply into Token.
        /// </summary>
        public async Task<Token> GetAuthToken()
        {
            var client = new RestClient(ApiConnection);
            client.UseNewtonsoftJson();
            var request = new RestRequest("Token", Method.POST);

            request.AddParameter("grant_type", "password");
            request.AddParameter("username", UserName);
            request.AddParameter("password", Password);
            request.AddParameter("scope", "Client");

            var response = await Task.FromResult(client.Execute<Token>(request));

            // Throws only when a body was deserialized, it carries no user name, and the raw
            // content mentions an invalid authorization; any other failure falls through and
            // returns Data, which may be null.
            if (response.Data != null 
                    && string.IsNullOrEmpty(response.Data.UsernName) 
                    && response.Content.Contains("Invalid authorization"))
            {
                throw new System.Exception("Please ensure that your username, and password are correct. You should use only credentials for the employee account to login.");
            }

            return response.Data;
        }

        private async Task<bool> GenerateAuthorizationHeader()
        {
            if (!string.IsNullOrWhiteSpace(AuthString))
            {
                return true;
            }
            var authToken = await this.GetAuthToken();

            // Rejects the token when it is null, when its Expires text cannot be parsed, or when
            // that expiry, converted to local time, is already past.
            if (authToken == null || !System.DateTime.TryParse(authToken.Expires, out System.DateTime expires) || expires.ToLocalTime() < System.DateTime.Now)
            {
                return false;
            }
            // Stored on the instance, so later calls return at the first check without another
            // token request.
            AuthString = "Bearer " + authToken.AccessToken;
            return true;
        }

        protected override async Task<RestClient> GetSecuredRestClient()
        {
            var isAuthSet = await this.GenerateAuthorizationHeader();

            if (!isAuthSet)
            {
                throw new System.UnauthorizedAccessException("User does not have permission to run the resource");
            }
            // A new client is built on every call, with the authorization header set as a default
            // header for all its requests.
            var client = new RestClient(ApiConnection);
            client.UseNewtonsoftJson();
            client.AddDefaultHeader("authorization", AuthString); //Set the Authorization Header

            return await Task.FromResult<RestClient>(client);
        }

    }
}
