namespace JalbeTra.Services
{
    /// <summary>
    /// Points the app at the production API; the URL cannot be changed at runtime.
    /// </summary>
    public class AppSettingsRelease : IAppSettings
    {
        public string CCApiUrl
        {
            get { return ccApiUrl; }
            private set { ccApiUrl = value; }
        }

        string ccApiUrl = "https://production-api.example"; 
    }
}
