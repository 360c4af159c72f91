/*
 * Turns an error response body into an ApiException with RestSharp's JsonDeserializer, returning
 * null when the body is empty or whitespace so callers can tell there was nothing to read.
 */
using RestSharp;
using RestSharp.Serialization.Json;

namespace JalbeTra.ApiClient
{
    public static class ApiClientExtensions
    {
        public static ApiException DerializeApiException(
                                            this IRestResponse restResponse
            )
        {
            var deserializer = new JsonDeserializer();

            if (string.IsNullOrWhiteSpace(restResponse.Content))
            {
                return null;
            }

            ApiException objRecieved = deserializer.Deserialize<ApiException>(restResponse);

            return objRecieved;
        }


    }
}
