namespace JalbeTra.Services
{
    /// <summary>
    /// Points the app at the production API, or at the address in the environment variable
    /// CC_API_URL when it is set; the URL cannot be changed at runtime.
    /// </summary>
    public class AppSettingsRelease : IAppSettings
    {
        public string CCApiUrl
        {
            get { return ccApiUrl; }
            private set { ccApiUrl = value; }
        }

        string ccApiUrl = System.Environment.GetEnvironmentVariable("CC_API_URL") ?? "https://production-api.example";
    }
}
