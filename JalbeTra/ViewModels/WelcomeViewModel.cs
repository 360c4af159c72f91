/*
 * View model for the welcome screen. GetBenefitsSummary loads the signed-in employee and exposes
 * their first name, which benefit components are enabled and the available wellness and HSA
 * amounts for binding. The load is skipped when offline, which raises the popup, or silently when
 * no user is authenticated. The Navigate command sends the shell to an absolute route built from
 * its string parameter and falls back to AboutPage if that navigation throws.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;

using JalbeTra.Contracts.Data;
using JalbeTra.Contracts.General;

namespace JalbeTra.ViewModels
{
    public class WelcomeViewModel : BaseViewModel
    {
        #region Private Variables
        private IEmployeeService employeeService;
        private IConnectionService connectionService;
        private IAppUserService appUserService;

        private string name;

        /// <summary>
        /// Both start true and stay so until a successful load replaces them from the user's
        /// benefit component codes.
        /// </summary>
        private bool hasWellnessComponent = true, hasHsaComponent = true;
        /// <summary>
        /// These start at zero and also fall back to zero when the employee's amount is null.
        /// </summary>
        private decimal currentYearTotalAvailableWellnessAmount = 0.00M;
        private decimal currentYearTotalAvailableHsaAmount = 0.00M;

        private bool showPopUp;
        private string loginProcessMessage;
        #endregion

        #region Commands
        public Command<string> Navigate { get; }
        #endregion

        #region Public Variables
        public bool HasWellnessComponent
        {
            get { return hasWellnessComponent; }
            set { SetProperty(ref hasWellnessComponent, value); }
        }

        public bool HasHsaComponent
        {
            get { return hasHsaComponent; }
            set { SetProperty(ref hasHsaComponent, value); }
        }

        public string LoginProcessMessage
        {
            get { return loginProcessMessage; }
            set { SetProperty(ref loginProcessMessage, value); }
        }

        public bool ShowPopUp
        {
            get { return showPopUp; }
            set { SetProperty(ref showPopUp, value); }
        }
        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        public decimal CurrentYearTotalAvailableWellnessAmount
        {
            get { return currentYearTotalAvailableWellnessAmount; }
            set { SetProperty(ref currentYearTotalAvailableWellnessAmount, value); }
        }

        public decimal CurrentYearTotalAvailableHsaAmount
        {
            get { return currentYearTotalAvailableHsaAmount; }
            set { SetProperty(ref currentYearTotalAvailableHsaAmount, value); }
        }
        #endregion

        public WelcomeViewModel(IEmployeeService employeeService, IConnectionService connectionService, IAppUserService appUserService)
        {
            this.employeeService = employeeService;
            this.connectionService = connectionService;
            this.appUserService = appUserService;

            //initialize title
            Title = "Welcome!";

            //register navigate
            Navigate = new Command<string>(path => ExecuteNavigate(path));
        }


        #region Public Methdos
        /// <summary>
        /// Errors raised inside the load are not rethrown; they become LoginProcessMessage and
        /// ShowPopUp.
        /// </summary>
        public async Task GetBenefitsSummary()
        {
            if (!connectionService.IsConnected)
            {
                LoginProcessMessage = "No internet connection!";
                ShowPopUp = true;
                return;
            }

            await Task.Run(async () =>
            {
                // When not authenticated it returns before IsBusy is set, and shows no message.
                if (!appUserService.IsAuthenticated)
                { return; }

                IsBusy = true;
                ShowPopUp = false;

                try
                {
                    // A null employee is reported as a session problem, and the earlier name and
                    // amounts stay in place.
                    var employee = await employeeService.GetLoggedInEmployee();
                    if (employee == null)
                    {
                        LoginProcessMessage = $"An error occurred while getting the data. The issue might be resolved if you try logout and login again.";
                        ShowPopUp = true;
                    }
                    else
                    {
                        Name = employee.FirstName;

                        // The component flags come from the app user's BenefitComponents codes,
                        // not from the employee record: CCW sets the wellness flag and PHSP sets
                        // the HSA flag.
                        HasWellnessComponent = appUserService.BenefitComponents.Contains("CCW");
                        HasHsaComponent = appUserService.BenefitComponents.Contains("PHSP");

                        CurrentYearTotalAvailableWellnessAmount = employee.CurrentYearTotalWellnessAvailableAmount ?? 0.00M;
                        CurrentYearTotalAvailableHsaAmount = employee.CurrentYearTotalHsaAvailableAmount ?? 0.00M;
                    }
                }
                catch (Exception ex)
                {
                    LoginProcessMessage = $"An error occurred while getting the data. Message: {ex.Message}";
                    ShowPopUp = true;
                }
                finally
                {
                    // Clears on every path once the try has been entered.
                    IsBusy = false;
                }
            });
        }

        #endregion

        #region Command Executions
        /// <summary>
        /// The path is made absolute, so LoginPage becomes //LoginPage; async void means the
        /// command does not wait for navigation.
        /// </summary>
        private async void ExecuteNavigate(string path)
        {
            try
            {
                await Shell.Current.GoToAsync($"//{path}");
            }
            catch (Exception)
            {
                await Shell.Current.GoToAsync("//AboutPage");
            }
        }
        #endregion
    }
}
