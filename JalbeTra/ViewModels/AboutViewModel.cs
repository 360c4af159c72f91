/*
 * Backs the about screen: sets its title, shows the installed app version prefixed with "v ", and
 * exposes a command that opens a fixed document address in the system browser.
 */
using JalbeTra.Contracts.General;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalbeTra.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public string AppVersion { get; private set; }
        public AboutViewModel()
        {
            Title = "About";
            AppVersion = "v " + Xamarin.Essentials.AppInfo.VersionString;
            OpenWebCommand = new Command(async () => await Xamarin.Essentials.Browser.OpenAsync("https://portal.claims-provider.example/content/docs/client/employee-hsa-booklet.pdf"));
        }

        public ICommand OpenWebCommand { get; }
    }
}
