/*
 * View model for the password change screen. The page binds to the three password fields and their
 * show/hide toggles, and the Submit command runs the change. Submitting first checks the
 * connection, then on a background task validates the fields into an UpdatePassword model, sends
 * it through the login service and, on success, logs out and navigates to the login page. Failures
 * are reported by setting ViewModelProcessMessage and raising ShowPopUp.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Xamarin.Forms;

using JalbeTra.Contracts.General;
using JalbeTra.Models;
using JalbeTra.Services;

namespace JalbeTra.ViewModels
{
    public class UpdatePasswordViewModel : BaseViewModel
    {
        #region Private Variables
        private IConnectionService connectionService;
        private ILoginService loginService;

        private bool showPopUp;
        private string viewModelProcessMessage;
        private string currentPassword;
        private string newPassword;
        private string confirmPassword;
        /// <summary>
        /// Built by ParaseUpdatePasswordModel just before each server call, so it always holds the
        /// values of the latest passing validation.
        /// </summary>
        private UpdatePassword updatePasswordModel;

        /// <summary>
        /// These default to false, so all three fields start hidden until toggled.
        /// </summary>
        private bool showCurrentPassword;
        private bool showNewPassword;
        private bool showConfirmPassword;
        #endregion

        #region Public Variables
        public bool ShowPopUp
        {
            get { return showPopUp; }
            set { SetProperty(ref showPopUp, value); }
        }

        public string ViewModelProcessMessage
        {
            get { return viewModelProcessMessage; }
            set { SetProperty(ref viewModelProcessMessage, value); }
        }

        public string CurrentPassword
        {
            get { return currentPassword; }
            set { SetProperty(ref currentPassword, value); }
        }

        public string NewPassword
        {
            get { return newPassword; }
            set { SetProperty(ref newPassword, value); }
        }

        public string ConfirmPassword
        {
            get { return confirmPassword; }
            set { SetProperty(ref confirmPassword, value); }
        }

        public bool ShowCurrentPassword
        {
            get { return showCurrentPassword; }
            set { SetProperty(ref showCurrentPassword, value); }
        }

        public bool ShowNewPassword
        {
            get { return showNewPassword; }
            set { SetProperty(ref showNewPassword, value); }
        }

        public bool ShowConfirmPassword
        {
            get { return showConfirmPassword; }
            set { SetProperty(ref showConfirmPassword, value); }
        }
        #endregion

        #region Commands
        public Command Submit { get; }

        public Command ToggleShowCurrentPassword { get; }

        public Command ToggleShowNewPassword { get; }

        public Command ToggleShowConfirmPassword { get; }
        #endregion

        /// <summary>
        /// Submit wraps an async void handler, so executing the command returns before the
        /// submission finishes.
        /// </summary>
        public UpdatePasswordViewModel(IConnectionService connectionService, ILoginService loginService)
        {
            Title = "Update Password";

            this.connectionService = connectionService;
            this.loginService = loginService;

            Submit = new Command(() => ExecuteSubmit());
            ToggleShowCurrentPassword = new Command(() => ExecuteToggleShowCurrentPassword());
            ToggleShowNewPassword = new Command(() => ExecuteToggleShowNewPassword());
            ToggleShowConfirmPassword = new Command(() => ExecuteToggleShowConfirmPassword());
        }

        /// <summary>
        /// Clears the inputs each time the page appears; the show flags and any popup message are
        /// left as they were.
        /// </summary>
        public void OnAppearing()
        {
            CurrentPassword = string.Empty;
            NewPassword = string.Empty;
            ConfirmPassword = string.Empty;

        }

        /// <summary>
        /// Toggles read the backing field and write through the property, so the change
        /// notification reaches the bound view.
        /// </summary>
        private void ExecuteToggleShowCurrentPassword()
        {
            ShowCurrentPassword = !showCurrentPassword;
        }

        private void ExecuteToggleShowNewPassword()
        {
            ShowNewPassword = !showNewPassword;
        }

        private void ExecuteToggleShowConfirmPassword()
        {
            ShowConfirmPassword = !showConfirmPassword;
        }

        private async void ExecuteSubmit()
        {
            // Set inside the background task and read only after it completes, so navigation to
            // the login page runs outside that task.
            bool canNavigate = false;
            // Hides any previous popup before a new attempt.
            ShowPopUp = false;

            // When offline it stops here, without touching IsBusy or the fields.
            if (!connectionService.IsConnected)
            {
                ViewModelProcessMessage = "No internet connection!";
                ShowPopUp = true;
                return;
            }

            // Validation, the server call and logout run on a thread-pool task, with IsBusy true
            // for the whole run.
            await Task.Run(async () =>
            {
                ShowPopUp = false;
                IsBusy = true;

                // Validation failures from ParaseUpdatePasswordModel arrive as exceptions and fall
                // into the catch below, so their text is what the popup shows; its bool return is
                // not used.
                try
                {
                    //Parase UpdatePassword model for validation
                    ParaseUpdatePasswordModel();

                    //make a call to the server
                    if (await loginService.UpdatePassword(updatePasswordModel))
                    {
                        //logout
                        await loginService.Logout();

                        // Reached only after the update succeeded and logout completed.
                        canNavigate = true;
                    }
                    else
                    {
                        // A false result from the service is reported as a wrong current password;
                        // the entered fields keep their values.
                        ViewModelProcessMessage = $"Update password process failed! {Environment.NewLine}Please check that the current password is correct.";
                        ShowPopUp = true;
                    }

                }
                catch (Exception ex)
                {
                    // Catches validation errors, service exceptions and logout failures alike, and
                    // prefixes their message.
                    ViewModelProcessMessage = $"Update password process failed! Error message: {ex.Message}";
                    ShowPopUp = true;
                }
                finally
                {
                    // Runs on every path through the try, so the busy indicator always clears.
                    IsBusy = false;
                }
            });

            // At this point the password has changed and the user is logged out, so a navigation
            // failure is reported with a request to restart.
            if (canNavigate)
            {
                try
                {
                    await Shell.Current.GoToAsync("//LoginPage");
                }
                catch (Exception ex)
                {
                    ViewModelProcessMessage = $"Password changed successfully but could not open the loing page. Please restart the app. Error message: {ex.Message}";
                    ShowPopUp = true;
                }
            }
        }

        /// <summary>
        /// Throws on the first failing rule instead of returning false; returning true is its only
        /// other outcome.
        /// </summary>
        private bool ParaseUpdatePasswordModel()
        {
            // A whitespace-only value counts as missing.
            if (string.IsNullOrWhiteSpace(CurrentPassword))
            {
                throw new Exception("Current password is missing");
            }

            // Same strength rule as the NewPassword attribute, applied to both new fields. For
            // example, Passw0rd! with Passw0rd? as confirmation passes both patterns but fails the
            // equality check.
            var passwordRegEx = new Regex(".*(?=.*[a-z])(?=.*[A-Z])(?=.*[0-9])(?=.*\\W)(?=.{8,}).*");
            if (!passwordRegEx.IsMatch(NewPassword) || !passwordRegEx.IsMatch(ConfirmPassword) || (NewPassword != ConfirmPassword))
            {
                throw new Exception("New and Confirm passwords should match; new password has atleast 8 chracters; at least one uppercase letter, one lowercase letter, one number, and one symbol");
            }

            // Reached only when every check passes, so the model is never built from input that
            // failed them.
            updatePasswordModel = new UpdatePassword
            {
                CurrentPassword = CurrentPassword,
                ConfirmPassword = ConfirmPassword,
                NewPassword = NewPassword,
            };

            return true;
        }


    }
}
