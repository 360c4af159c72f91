/*
 * Holds the fields of an error body returned by the API, filled by DerializeApiException.
 */
namespace JalbeTra.ApiClient
{
    public class ApiException
    {
        public string Message { get; set; }

        public string ExceptionMessage { get; set; }

        public string ExceptionType { get; set; }

        public string StackTrace { get; set; }
    }
}
