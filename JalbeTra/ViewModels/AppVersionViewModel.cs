/*
 * Drives the screen shown when a new app version is available. The installed and supported
 * versions come from the injected version service each time their properties are read, and each
 * read blocks until the service's task finishes. Commands open the app store through that service,
 * or log out through the login service and, on success, navigate to the login page. A back-button
 * press does not navigate; it sets a message and raises a popup suggesting an upgrade.
 */
namespace JalbeTra.ViewModels
{
    using JalbeTra.Contracts.General;
    using JalbeTra.Services;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Forms;

    public class AppVersionViewModel : BaseViewModel
    {
        private IAppVersionService appVersionService;
        private ILoginService loginService;
        private bool showPopUp;
        private string viewModelProcessMessage;
        /// <summary>
        /// The empty private setter discards any value, so every read of this property calls the
        /// version service again.
        /// </summary>
        public string InstalledVersion
        {
            get => this.GetInstalledVersion();
            private set
            {
            }
        }

        public string SupportedVersions
        {
            get => this.GetSupportedVersions();
            private set
            {
            }
        }

        public ICommand OpenAppStore { get; }

        public ICommand OnLogoutClicked { get; }

        public AppVersionViewModel(IAppVersionService appVersionService, ILoginService loginService)
        {
            this.appVersionService = appVersionService;
            this.loginService = loginService;

            this.OpenAppStore = new Command(async () => await appVersionService.OpenStore());
            this.OnLogoutClicked = new Command(async () => await this.Logout());
            this.Title = "New App Version is Available!";
        }

        public bool ShowPopUp
        {
            get => this.showPopUp;
            set => this.SetProperty(ref this.showPopUp, value);
        }

        public string ViewModelProcessMessage
        {
            get => this.viewModelProcessMessage;
            set => this.SetProperty(ref this.viewModelProcessMessage, value);
        }

        private string GetInstalledVersion()
        {
            Task<string> taskToGetInstalledVersion = this.appVersionService.GetInstalledVersion();
            // Wait blocks the calling thread until the service's task completes; Result then
            // yields the version string, and a faulted task throws from Wait.
            taskToGetInstalledVersion.Wait();
            return taskToGetInstalledVersion.Result;
        }

        private string GetSupportedVersions()
        {
            Task<List<string>> taskToGetSupportedVersions = this.appVersionService.GetSupportedVersions();
            taskToGetSupportedVersions.Wait();
            List<string> supportedVersions = taskToGetSupportedVersions.Result;
            // Joins the list with ", " separators; for example ["1.2", "1.3"] gives "1.2, 1.3",
            // and a null or empty list gives an empty string.
            string supportedVersionsString = string.Empty;

            if (supportedVersions != null)
            {
                foreach (string version in supportedVersions)
                {
                    if (supportedVersionsString != string.Empty)
                    {
                        supportedVersionsString += ", " + version;
                    }
                    else
                    {
                        supportedVersionsString = version;
                    }
                }
            }

            return supportedVersionsString;
        }

        public void OnBackButtonClicked()
        {
            this.ViewModelProcessMessage = "We suggest upgrading the app for better experience. Please visit store and donwload the latest version.";
            this.ShowPopUp = true;
        }

        private async Task Logout()
        {
            // Navigation to the login route happens only when the login service reports a
            // successful logout; otherwise the user stays on this screen.
            if (await this.loginService.Logout())
            {
                await Shell.Current.GoToAsync($"//{nameof(Views.LoginPage)}");
            }
        }
    }
}
