/*
 * Authenticates API calls with HTTP Basic credentials given at construction; GetSecuredRestClient
 * rebuilds the header and a fresh RestClient for every request made through BaseApiClient.
 */
using RestSharp;
using System;
using System.Text;
using System.Threading.Tasks;

namespace JalbeTra.ApiClient
{
    public class ApiClientStdBasicAuth : BaseApiClient
    {
        
        public ApiClientStdBasicAuth(string baseApiAddress, string id, string password) : base(baseApiAddress)
        {
            UserName = id;
            Password = password;
        }

        private void GenerateAuthorizationHeader()
        {
            var combination = UserName + ":" + Password;
            // ASCIIEncoding.UTF8 is Encoding.UTF8, so "user:password" is encoded as UTF-8 and then
            // Base64; e.g. user a with password b gives "a:b" and the header "Basic YTpi".
            AuthString = "Basic " + Convert.ToBase64String(
                    System.Text.ASCIIEncoding.UTF8.GetBytes(combination));
        }

        protected override Task<RestClient> GetSecuredRestClient()
        {
            GenerateAuthorizationHeader();

            // No Newtonsoft serializer is attached here, so RestSharp's default JSON handling
            // applies to bodies.
            var client = new RestClient(ApiConnection);
            client.AddDefaultHeader("authorization", AuthString); //Set the Authorization Header

            return Task.FromResult<RestClient>(client);

          
        }
    }
}
