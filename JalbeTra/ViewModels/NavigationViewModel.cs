/*
 * Backs the shell navigation state. It listens for authentication status events from
 * IAppUserService to show or hide the authorized routes and to switch the logout button's label.
 * Logout runs through ILoginService. The subscription is made in the constructor, so this state
 * follows every status change from then on.
 */
using JalbeTra.Contracts.General;
using JalbeTra.Services;
using JalbeTra.Services.General;
using System;
using Xamarin.Forms;

namespace JalbeTra.ViewModels
{
    public class NavigationViewModel : BaseViewModel
    {
        readonly ILoginService loginService;
        readonly IAppUserService appUserService;

        string logoutProcessMessage;
        bool showPopUp;
        bool showAuthorizedRoutes;
        string logoutButtonText = "You're logged out; login";


        public Command LogoutCommand { get; }

        public NavigationViewModel(ILoginService loginService, IAppUserService appUserService)
        {
            this.loginService = loginService;
            this.appUserService = appUserService;
            this.LogoutCommand = new Command(this.OnLogoutClicked);

            appUserService.AuthStatusChanged += AppUserService_AuthStatusChanged;
        }

        public string LoginProcessMessage 
        {
            get => this.logoutProcessMessage;
            set => SetProperty(ref this.logoutProcessMessage, value);
        }
        public bool ShowPopUp 
        {
            get => this.showPopUp;
            set => SetProperty(ref this.showPopUp, value);
        }
        public bool ShowAuthorizedRoutes
        {
            get => showAuthorizedRoutes;
            set { SetProperty(ref this.showAuthorizedRoutes, value); }
        }

        public string LogoutButtonText
        {
            get => logoutButtonText;
            set { SetProperty(ref this.logoutButtonText, value); }
        }

        /// <summary>
        /// Navigates to the absolute LoginPage route only when Logout reports success; otherwise
        /// the current page stays.
        /// </summary>
        public async void OnLogoutClicked(object obj)
        {
            if (await this.loginService.Logout())
            {
                await Shell.Current.GoToAsync("//LoginPage");
            }
        }

        private void AppUserService_AuthStatusChanged(object sender, AuthStatusChangedEventArgs e)
        {
            // Updates only on a real change of state, so repeated events carrying the same status
            // set nothing.
            if (this.ShowAuthorizedRoutes != e.IsAuthenticated)
            {
                this.ShowAuthorizedRoutes = e.IsAuthenticated;
                this.LogoutButtonText = !e.IsAuthenticated ? "You're logged out; login" : "Logout";
            }
        }
    }
}
