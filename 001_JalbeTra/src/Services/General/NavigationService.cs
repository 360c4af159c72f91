using JalbeTra.Contracts.General;
using Xamarin.Forms;

namespace JalbeTra.Services.General
{
    public partial class NavigationService : INavigationService
    {
        private IAppUserService appUserService;
        private  Shell CurrentShell;
        public NavigationService(IAppUserService appUserService)
        {
            this.appUserService = appUserService;
            // Shell.Current is captured once at construction, so this service must be created
            // after the shell exists.
            CurrentShell = Shell.Current;
        }
    }
}
