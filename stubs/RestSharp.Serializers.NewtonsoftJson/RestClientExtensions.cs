// Stand-in for RestSharp.Serializers.NewtonsoftJson on RestSharp 106 (the served package is for
// RestSharp 108): the client serializes bodies and reads JSON responses with Newtonsoft.Json, so
// [JsonProperty] names apply.
using Newtonsoft.Json;
using RestSharp.Serialization;

namespace RestSharp.Serializers.NewtonsoftJson
{
    public static class RestClientExtensions
    {
        public static IRestClient UseNewtonsoftJson(this IRestClient client) => client.UseSerializer(() => new JsonNetSerializer());
    }

    public class JsonNetSerializer : IRestSerializer
    {
        public string[] SupportedContentTypes { get; } = { "application/json", "text/json", "text/x-json", "text/javascript", "*+json" };

        public DataFormat DataFormat => DataFormat.Json;

        public string ContentType { get; set; } = "application/json";

        public string Serialize(object obj) => JsonConvert.SerializeObject(obj);

        public string Serialize(Parameter parameter) => Serialize(parameter.Value);

        public T Deserialize<T>(IRestResponse response) => JsonConvert.DeserializeObject<T>(response.Content);
    }
}
