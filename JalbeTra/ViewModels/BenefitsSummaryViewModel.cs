/*
 * Loads the logged-in employee's benefit balances through the employee service and exposes each
 * one as a bindable property for a summary page. GetBenefitsSummary is the entry point: it checks
 * connectivity first, then on a background task fetches the employee, sets the two component flags
 * from the app user's component codes, and copies each nullable amount, using zero for null. A
 * missing employee and any thrown exception are reported through LoginProcessMessage with
 * ShowPopUp set to true, while IsBusy brackets the online work. The three services are stored by
 * the constructor and read only by GetBenefitsSummary.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using JalbeTra.Contracts.Data;
using JalbeTra.Contracts.General;
using JalbeTra.Models;

namespace JalbeTra.ViewModels
{
    /// <summary>
    /// Holds the logged-in employee's current-year wallet, pending, claimed, available and
    /// carry-over amounts for wellness and HSA.
    /// </summary>
    public class BenefitsSummaryViewModel : BaseViewModel
    {
        /// <summary>
        /// connectionService is read before the try block, so an exception from it faults the
        /// returned task instead of becoming a popup message.
        /// </summary>
        private IEmployeeService employeeService;
        private IConnectionService connectionService;
        private IAppUserService appUserService;
        /// <summary>
        /// On every failure path the message is assigned before ShowPopUp is set to true, so a
        /// bound popup already has its text when it opens.
        /// </summary>
        private bool showPopUp;
        private string loginProcessMessage;
        /// <summary>
        /// Both components start as present so their sections are visible until the summary has
        /// loaded.
        /// </summary>
        private bool hasWellnessComponent = true;
        private bool hasHsaComponent = true;
        /// <summary>
        /// Every amount starts at zero, so the page shows 0.00 before the first load; after a load
        /// each holds the matching employee value, or zero when that value was null.
        /// </summary>
        private decimal currentYearTotalWellnessAmount = 0.00M;
        private decimal currentYearTotalHsaAmount = 0.00M;
        private decimal currentYearWellnessPendingAmount = 0.00M;
        private decimal currentYearHsaPendingAmount = 0.00M;
        private decimal currentYearWellnessClaimsAmount = 0.00M;
        private decimal currentYearHsaClaimsAmount = 0.00M;
        private decimal currentYearTotalAvailableWellnessAmount = 0.00M;
        private decimal currentYearTotalAvailableHsaAmount = 0.00M;
        /// <summary>
        /// This combined carry-over is copied as its own employee value; it is not computed here
        /// from the HSA and wellness carry-over amounts.
        /// </summary>
        private decimal currentYearCarryOverAmount = 0.00M;
        private decimal currentYearHsaCarryOverAmount = 0.00M;
        private decimal currentYearWellnessCarryOverAmount = 0.00M;
        /// <summary>
        /// Only stores the services; nothing is loaded until GetBenefitsSummary is called.
        /// </summary>
        public BenefitsSummaryViewModel(IEmployeeService employeeService, IConnectionService connectionService, IAppUserService appUserService)
        {
            this.employeeService = employeeService;
            this.connectionService = connectionService;
            this.appUserService = appUserService;
        }

        public bool HasWellnessComponent
        {
            get => this.hasWellnessComponent;
            // SetProperty notifies only on a real change, so a reload that yields the same flag
            // raises no PropertyChanged.
            set => this.SetProperty(ref this.hasWellnessComponent, value);
        }

        public bool HasHsaComponent
        {
            get => this.hasHsaComponent;
            set => this.SetProperty(ref this.hasHsaComponent, value);
        }

        /// <summary>
        /// All amount properties go through SetProperty, so a reload with identical amounts leaves
        /// bindings unnotified for those values.
        /// </summary>
        public decimal CurrentYearTotalWellnessAmount
        {
            get => this.currentYearTotalWellnessAmount;
            set => this.SetProperty(ref this.currentYearTotalWellnessAmount, value);
        }

        public decimal CurrentYearTotalHsaAmount
        {
            get => this.currentYearTotalHsaAmount;
            set => this.SetProperty(ref this.currentYearTotalHsaAmount, value);
        }

        public decimal CurrentYearWellnessPendingAmount
        {
            get => this.currentYearWellnessPendingAmount;
            set => this.SetProperty(ref this.currentYearWellnessPendingAmount, value);
        }

        public decimal CurrentYearHsaPendingAmount
        {
            get => this.currentYearHsaPendingAmount;
            set => this.SetProperty(ref this.currentYearHsaPendingAmount, value);
        }

        public decimal CurrentYearWellnessClaimsAmount
        {
            get => this.currentYearWellnessClaimsAmount;
            set => this.SetProperty(ref this.currentYearWellnessClaimsAmount, value);
        }

        public decimal CurrentYearHsaClaimsAmount
        {
            get => this.currentYearHsaClaimsAmount;
            set => this.SetProperty(ref this.currentYearHsaClaimsAmount, value);
        }

        public decimal CurrentYearTotalAvailableWellnessAmount
        {
            get => this.currentYearTotalAvailableWellnessAmount;
            set => this.SetProperty(ref this.currentYearTotalAvailableWellnessAmount, value);
        }

        public decimal CurrentYearTotalAvailableHsaAmount
        {
            get => this.currentYearTotalAvailableHsaAmount;
            set => this.SetProperty(ref this.currentYearTotalAvailableHsaAmount, value);
        }

        public decimal CurrentYearCarryOverAmount
        {
            get => this.currentYearCarryOverAmount;
            set => this.SetProperty(ref this.currentYearCarryOverAmount, value);
        }

        public decimal CurrentYearHsaCarryOverAmount
        {
            get => this.currentYearHsaCarryOverAmount;
            set => this.SetProperty(ref this.currentYearHsaCarryOverAmount, value);
        }

        public decimal CurrentYearWellnessCarryOverAmount
        {
            get => this.currentYearWellnessCarryOverAmount;
            set => this.SetProperty(ref this.currentYearWellnessCarryOverAmount, value);
        }

        /// <summary>
        /// Holds the text of the last failed attempt, whether the offline notice, the
        /// missing-employee notice or an exception message; a successful load does not clear it.
        /// </summary>
        public string LoginProcessMessage
        {
            get => this.loginProcessMessage;
            set => this.SetProperty(ref this.loginProcessMessage, value);
        }

        /// <summary>
        /// Set to false at the start of each online load and to true on any failure; the offline
        /// path sets it to true without clearing it first.
        /// </summary>
        public bool ShowPopUp
        {
            get => this.showPopUp;
            set => this.SetProperty(ref this.showPopUp, value);
        }

        /// <summary>
        /// The returned task completes only after the background work finishes, so a caller that
        /// awaits it sees the final IsBusy, popup and amount values.
        /// </summary>
        public async Task GetBenefitsSummary()
        {
            // When offline, only the popup is shown; no request is made and IsBusy is never set.
            if (!this.connectionService.IsConnected)
            {
                // This branch runs outside Task.Run, so these two notifications are raised on the
                // caller's thread.
                this.LoginProcessMessage = "No internet connection!";
                this.ShowPopUp = true;
            }
            else
            {
                // The work runs on a thread-pool thread, so every property set below raises
                // PropertyChanged off the UI thread.
                await Task.Run(async () =>
                {
                    this.IsBusy = true;
                    // Any earlier popup is hidden before loading so an old message does not stay
                    // on screen.
                    this.ShowPopUp = false;
                    try
                    {
                        // Awaited inside the try, so a network or service exception from the fetch
                        // lands in the catch and becomes popup text.
                        Employee loggedInEmployee = await this.employeeService.GetLoggedInEmployee();

                        // On this path the flags and amounts keep whatever values they held before
                        // the call.
                        if (loggedInEmployee == null)
                        {
                            this.LoginProcessMessage = "An error occurred while getting the data. The issue might be resolved if you try logout and login again.";
                            this.ShowPopUp = true;
                            // The finally block below still clears IsBusy when this early return
                            // is taken.
                            return;
                        }

                        // Component flags come from the codes in the app user's BenefitComponents:
                        // "CCW" for wellness and "PHSP" for HSA.
                        this.HasWellnessComponent = this.appUserService.BenefitComponents.Contains("CCW");
                        // The flags are recomputed on every load, so a component code no longer
                        // present hides its section on the next successful load.
                        this.HasHsaComponent = this.appUserService.BenefitComponents.Contains("PHSP");
                        // A null amount from the employee record is shown as 0.00 rather than left
                        // blank.
                        this.CurrentYearTotalWellnessAmount = loggedInEmployee.WellnessWalletAmount ?? 0.00M;
                        // For example, a null WellnessWalletAmount with an HsaWalletAmount of
                        // 120.50 gives totals of 0.00 and 120.50.
                        this.CurrentYearTotalHsaAmount = loggedInEmployee.HsaWalletAmount ?? 0.00M;
                        this.CurrentYearWellnessPendingAmount = loggedInEmployee.CurrentYearWellnessPendingAmount ?? 0.00M;
                        this.CurrentYearHsaPendingAmount = loggedInEmployee.CurrentYearHsaPendingAmount ?? 0.00M;
                        this.CurrentYearWellnessClaimsAmount = loggedInEmployee.CurrentYearTotalWellnessClaimsAmount ?? 0.00M;
                        this.CurrentYearHsaClaimsAmount = loggedInEmployee.CurrentYearTotalHsaClaimsAmount ?? 0.00M;
                        // Available amounts are taken as the employee record reports them; they
                        // are not derived here from total minus pending and claims.
                        this.CurrentYearTotalAvailableWellnessAmount = loggedInEmployee.CurrentYearTotalWellnessAvailableAmount ?? 0.00M;
                        this.CurrentYearTotalAvailableHsaAmount = loggedInEmployee.CurrentYearTotalHsaAvailableAmount ?? 0.00M;
                        this.CurrentYearCarryOverAmount = loggedInEmployee.CurrentYearCarryOverAmount ?? 0.00M;
                        this.CurrentYearHsaCarryOverAmount = loggedInEmployee.CurrentYearHsaCarryOverAmount ?? 0.00M;
                        this.CurrentYearWellnessCarryOverAmount = loggedInEmployee.CurrentYearWellnessCarryOverAmount ?? 0.00M;
                    }
                    catch (Exception e)
                    {
                        // Values assigned before the exception are not rolled back, so the page
                        // can show a mix of new and earlier amounts alongside this message.
                        this.LoginProcessMessage = "An error occurred while getting the data. Message: " + e.Message;
                        this.ShowPopUp = true;
                    }
                    finally
                    {
                        // Always cleared, whether the load succeeded, failed or returned early.
                        this.IsBusy = false;
                    }
                });
            }
        }
    }
}
