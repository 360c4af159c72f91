/*
 * Drives the login page. It keeps the entered credentials and options, signs in through the login
 * service on a background task, then checks the app version and routes through Shell to either the
 * update page or the welcome route. Connectivity is checked before each login and announcement
 * fetch. One pop-up, fed by LoginProcessMessage and ShowPopUp, reports connectivity problems,
 * login failures and, during the new-year window, announcement text fetched each time the page
 * appears. IsBusy is cleared at each entry point and raised only around service calls.
 */
using JalbeTra.Contracts.Data;
using JalbeTra.Contracts.General;
using JalbeTra.Models;
using JalbeTra.Views;
using JalbeTra.Services;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalbeTra.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {

        /// <summary>
        /// The login call reads these backing fields directly, so their values at tap time are what
        /// is sent, whatever the bound properties show.
        /// </summary>
        private string userName;
        private string password;
        private bool showPopUp = false;
        private string loginProcessMessage = string.Empty;
        private bool rememberMe = false;
        private bool showCurrentPassword;
        private ILoginService loginService;
        private readonly IConnectionService connectionService;
        private readonly IAppVersionService appVersionService;
        private readonly IAnnouncementService announcementService;
        /// <summary>
        /// Evaluated once when the view model is created: true only from 1 to 12 January.
        /// </summary>
        private bool showNewYearBenefitNotice = DateTime.Now.Month == 1 && DateTime.Now.Day < 13;
        /// <summary>
        /// Starts as an empty list and is replaced only by a non-empty fetch result, so bindings
        /// never see null here.
        /// </summary>
        private List<Announcement> announcements = new List<Announcement>();
        public Command LoginCommand { get; }
        public Command NavigateToAboutPageCommand { get; }
        public string UserName
        {
            get => userName;
            set
            {
                SetProperty(ref userName, value);
            }
        }

        public string Password
        {
            get => password;
            set
            {
                SetProperty(ref password, value);
            }
        }
        /// <summary>
        /// Shared by every failure path and by the announcement text, so the most recent writer
        /// decides what the pop-up shows.
        /// </summary>
        public string LoginProcessMessage
        {
            get => loginProcessMessage;
            set => SetProperty(ref loginProcessMessage, value);
        }
        public bool ShowPopUp
        {
            get => showPopUp;
            set => SetProperty(ref showPopUp, value);
        }
        public bool RememberMe
        {
            get => rememberMe;
            set => SetProperty(ref rememberMe, value);
        }
        public bool ShowCurrentPassword
        {
            get => showCurrentPassword;
            set => SetProperty(ref showCurrentPassword, value);
        }
        /// <summary>
        /// The empty private setters make these read-only to bindings; Announcements is replaced
        /// only by the announcement fetch.
        /// </summary>
        public List<Announcement> Announcements { get => announcements; private set { } }
        public bool ShowNewYearBenefitNotice { get => showNewYearBenefitNotice; private set { } }
        public Command ToggleShowCurrentPassword { get; }
        public ICommand OpenWebCommand { get; }

        public LoginViewModel(ILoginService loginService, IConnectionService connectionService, IAppVersionService appVersionService, IAnnouncementService announcementService)
        {
            this.loginService = loginService;
            this.connectionService = connectionService;
            this.appVersionService = appVersionService;
            this.announcementService = announcementService;

            // LoginCommand has no CanExecute, so a second tap during a login starts another login.
            LoginCommand = new Command(OnLoginClicked);
            ToggleShowCurrentPassword = new Command(() => ExecuteToggleShowCurrentPassword());
            NavigateToAboutPageCommand = new Command(async () =>
            {
                // The leading "//" makes this an absolute Shell route, so the About page replaces
                // the current stack instead of being pushed.
                await Shell.Current.GoToAsync($"//{nameof(AboutPage)}");
            });
            OpenWebCommand = new Command(async () => await Browser.OpenAsync("https://portal.example/User/Login"));
        }

        /// <summary>
        /// Clearing the password each time the page appears keeps it from staying in the field
        /// after returning to login.
        /// </summary>
        public async void OnAppearing()
        {
            // Runs before the announcement fetch, so an offline message from that fetch is not
            // hidden straight away.
            Password = string.Empty;
            ShowPopUp = false;
            IsBusy = false;

            await GetEmployeeAppAnnouncements();
        }

        private void ExecuteToggleShowCurrentPassword()
        {
            // Reads the field rather than the property, which gives the same value, and
            // SetProperty raises the change that flips the password field's visibility.
            ShowCurrentPassword = !showCurrentPassword;
        }

        private async void OnLoginClicked(object obj)
        {
            // Set only when the login service returns true; exceptions and false results both
            // leave it false.
            bool canNavigate = false;
            ShowPopUp = false;
            // Clears a busy state left over from an earlier attempt before the offline check can
            // return.
            IsBusy = false;

            if (!connectionService.IsConnected)
            {
                LoginProcessMessage = "No internet connection!";
                ShowPopUp = true;
                return;
            }

            // canNavigate is captured and read after the background task finishes, so navigation
            // happens back on the calling context.
            await Task.Run(async () =>
            {
                ShowPopUp = false;
                IsBusy = true;

                try
                {
                    // RememberMe is passed through to the login service unchanged; this view model
                    // does nothing else with it.
                    if (await loginService.Login(userName, password, rememberMe))
                    {
                        canNavigate = true;
                    }
                    else
                    {
                        LoginProcessMessage = "Login failed! Please check your username and password; try again!";
                        ShowPopUp = true;
                    }
                }
                catch (Exception ex)
                {
                    LoginProcessMessage = $"Login failed! Error message: {ex.Message}";
                    ShowPopUp = true;
                }
                finally
                {
                    IsBusy = false;
                }
            });

            // Navigation is kept outside the background task, after its await, so a failed login
            // never reaches the version check.
            if (canNavigate)
            {
                try
                {
                    // A failed version check is logged and the user proceeds; only a confirmed
                    // outdated version blocks entry.
                    try
                    {
                        // Only a false result blocks entry. A thrown check goes to the inner
                        // catch, and the user still reaches the welcome route.
                        if (!await appVersionService.IsUsingtheLastestVersion())
                        {
                            // Disabling the flyout keeps the user on the update notice page.
                            Shell.Current.FlyoutBehavior = FlyoutBehavior.Disabled;
                            await Shell.Current.GoToAsync($"//{nameof(AppVersionPage)}");
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }

                    // Reached after a passed version check or after a failed check has been
                    // logged.
                    await Shell.Current.GoToAsync("//Welcome");
                }
                catch (Exception ex)
                {
                    // Covers navigation failures only. The login itself already succeeded, so the
                    // message says so.
                    LoginProcessMessage = $"Login was successfull but cannot open the app page! Error message: {ex.Message}";
                    ShowPopUp = true;
                }
            }
        }

        /// <summary>
        /// Called from OnAppearing, so while offline the "No internet connection!" pop-up shows on
        /// every visit to the login page.
        /// </summary>
        private async Task GetEmployeeAppAnnouncements()
        {
            ShowPopUp = false;
            IsBusy = false;

            if (!connectionService.IsConnected)
            {
                LoginProcessMessage = "No internet connection!";
                ShowPopUp = true;
                return;
            }

            // Announcements are fetched only during the new-year notice window.
            if (showNewYearBenefitNotice)
            {
                IsBusy = true;
                var appAnnouncements = await announcementService.GetEmployeeAppAnnouncements();
                // A null or empty result leaves the previous announcements and message untouched,
                // and no pop-up is shown.
                if (appAnnouncements != null && appAnnouncements.Count >= 1)
                {
                    announcements = appAnnouncements;
                    // Needed because the field is assigned directly and the property's setter does
                    // nothing. Without it, bound views keep the old list.
                    OnPropertyChanged(nameof(Announcements));
                    // The message starts afresh each time the page appears; descriptions are
                    // appended one per line.
                    LoginProcessMessage = string.Empty;
                    foreach (var announcement in appAnnouncements)
                    {
                        // Two announcements "A" and "B" give "A", a newline, "B" and a newline, so
                        // the text ends with a trailing line break.
                        LoginProcessMessage = LoginProcessMessage + announcement.Description + Environment.NewLine;
                    }
                    ShowPopUp = true;
                }
                IsBusy = false;
            }
        }
    }
}
