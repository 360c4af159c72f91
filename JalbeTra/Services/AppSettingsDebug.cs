/*
 * Gives the API base address as a fixed URL that is set only inside the class.
 */
namespace JalbeTra.Services
{
    public class AppSettingsDebug : IAppSettings
    {
        public string CCApiUrl
        {
            get { return ccApiUrl; }
            private set { ccApiUrl = value; }
        }

        string ccApiUrl = "https://integration-test-api.example";
    }
}
