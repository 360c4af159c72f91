/*
 * Drives the claim-entry screen. It loads the employee's eligible expenses for each plan and their
 * wallet balances, lets the user build a list of claim items for the selected plan, keeps the
 * remaining balance in step as amounts change, and uploads the items with their documents.
 * OnAppearing must run first: it hooks the plan-change handler and fills the expense lists and
 * balances that new items and the balance calculation read. Item edits flow back through
 * PropertyChanged subscriptions into RaiseReadOnlyPropertyChanges, which refreshes the computed
 * totals. A successful submit clears the items and navigates to the success page, and failures
 * surface through ViewModelProcessMessage and ShowPopUp.
 */
using JalbeTra.Contracts.Data;
using JalbeTra.Contracts.Enums;
using JalbeTra.Contracts.General;
using JalbeTra.Models;
using JalbeTra.Views;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalbeTra.ViewModels
{
    /// <summary>
    /// Holds one claim session. Items is emptied after a successful submit, and also whenever the
    /// selected plan changes while items exist and the plan-change handler is subscribed.
    /// </summary>
    public class MakeAClaimViewModel : BaseViewModel
    {
        /// <summary>
        /// Current-year wallet figures, all zero until GetBenefitsSummary copies them from the
        /// logged-in employee. Only the two available amounts feed the remaining-balance
        /// calculation.
        /// </summary>
        private decimal currentYearTotalWellnessAmount = 0.00M;
        private decimal currentYearTotalHsaAmount = 0.00M;
        private decimal currentYearWellnessClaimsAmount = 0.00M;
        private decimal currentYearHsaClaimsAmount = 0.00M;
        private decimal currentYearTotalAvailableWellnessAmount = 0.00M;
        private decimal currentYearTotalAvailableHsaAmount = 0.00M;

        readonly IConnectionService connectionService;
        readonly IAppUserService appUserService;
        readonly IEmployeeService employeeService;
        readonly IPeriodService periodService;

        private bool showPopUp = false;
        private string viewModelProcessMessage;

        /// <summary>
        /// Eligible expense lists per plan, filled by GetEligibleExpenses. Each stays null if the
        /// service returns no entry for that plan, and new claim items are built from the list of
        /// the selected plan.
        /// </summary>
        List<ClaimExpense> phspEligibleExpenses;
        List<ClaimExpense> ccwEligibleExpenses;


        /// <summary>
        /// Which plan the claim is for. GetEligibleExpenses picks a default when both are false,
        /// and changing either one through its property clears the current items.
        /// </summary>
        bool isPhspClaimingSelected = false;
        bool isCcwClaimingSelected = false;
        /// <summary>
        /// Tracks the number of entries in Items and gives the next item its SrNo. It is
        /// incremented on add, decremented on remove and reset to zero whenever Items is cleared.
        /// </summary>
        int claimItemsCounter = 0;

        /// <summary>
        /// Copied onto the queued claim record as TermsAccepted when the claim is submitted.
        /// </summary>
        bool termsAccepted;

        public Command AddNewClaimItem { get; }
        public Command RemoveClaimItem { get; }
        public Command Submit { get; }

        public MakeAClaimViewModel(IConnectionService connectionService, IAppUserService appUserService,
            IEmployeeService employeeService, IPeriodService periodService)
        {
            Title = "Make a Claim";

            AddNewClaimItem = new Command(ExecuteAddNewClaimItem);
            // Typed command, so the view passes the item to remove as the command parameter.
            RemoveClaimItem = new Command<ClaimDetailsViewModel>(ExecuteRemoveClaimItem);
            Submit = new Command(ExecuteSubmit);

            // Created once here and never replaced, because the property has no setter. Other code
            // clears it instead, so bindings keep the same collection.
            Items = new ObservableCollection<ClaimDetailsViewModel>();

            this.connectionService = connectionService;
            this.appUserService = appUserService;
            this.employeeService = employeeService;
            this.periodService = periodService;
        }

        /// <summary>
        /// Validates first, then uploads all items in one call. The checks run in order: at least
        /// one item, a total no higher than the available amount, then each item's own Validate.
        /// The upload runs on a worker thread, and hasValidationErrros is captured by the lambda so
        /// that a failure there stops the steps after the await.
        /// </summary>
        private async void ExecuteSubmit()
        {
            IsBusy = true;
            ShowPopUp = false;
            ViewModelProcessMessage = string.Empty;

            ClaimLimit claimLimit = null;
            bool hasValidationErrros = false;

            if (Items == null || Items.Count <= 0)
            {
                ViewModelProcessMessage = "Please add at least one claim item";
                IsBusy = false;
                ShowPopUp = true;
                hasValidationErrros = true;
                return;
            }

            // A negative remaining amount means the items add up to more than the plan's balance.
            // For example, 500 available with items of 300 and 250 gives -50, which blocks the
            // submit.
            if (ModelViewTotalAvailableAmount < 0)
            {
                ViewModelProcessMessage = "Claimed amount is more than the available amount";
                IsBusy = false;
                ShowPopUp = true;
                hasValidationErrros = true;
                return;
            }

            // Validate runs item by item and the loop stops at the first invalid item, so later
            // items are not validated on this pass.
            foreach (var item in Items)
            {
                if (!item.Validate())
                {
                   hasValidationErrros = true;
                    break;
                }
            }

            if (hasValidationErrros)
            {
                IsBusy = false;
                return;
            }

            // The return inside the catch below only leaves this lambda. The flag that the catch
            // sets is what stops the rest of ExecuteSubmit.
            await Task.Run(async () =>
            {
                try
                {
                    var files = new Dictionary<string, byte[]>();

                    var employee = await this.employeeService.GetLoggedInEmployee();

                    // One queue record carries the employee's names and company name and the plan
                    // as an enum name: PHSP when that flag is set, otherwise CCW.
                    var data = new EmployeeClaimsQueue()
                    {
                        ClaimDetails = new List<ClaimDetails>(),
                        CompanyLegalName = employee.Company.Name,
                        EmployeeFirstName = employee.FirstName,
                        EmployeeLastName = employee.LastName,
                        PlanType = IsPhspClaimingSelected ? CalriRenPlanComponent.PHSP.ToString() : CalriRenPlanComponent.CCW.ToString(),
                        TermsAccepted = TermsAccepted
                    };

                    foreach (var item in Items)
                    {
                        var singleClaimItem = item.ParseClaimDetailsFromViewModel();

                        // Each item's document is copied into its own array, keyed by the item's
                        // FileName. A second item with the same FileName makes Dictionary.Add
                        // throw, and the catch turns that into the error pop-up.
                        var imageByeteArray = new byte[singleClaimItem.Document.Length];

                        singleClaimItem.Document.CopyTo(imageByeteArray, 0);

                        // For the file name pass in the same name that is in the ClaimDetails model
                        files.Add(singleClaimItem.FileName, imageByeteArray);

                        // The document bytes travel only in files, so the item's Document is
                        // cleared before the item joins the claim record.
                        singleClaimItem.Document = null;
                        data.ClaimDetails.Add(singleClaimItem);

                    }

                    // A non-null ClaimLimit is treated as success after the await. A null result
                    // leads to the retry message.
                    claimLimit = await this.employeeService.PutEmployeeClaimsQueue(files, data);
                }
                catch (Exception ex)
                {
                    ViewModelProcessMessage = "An error occurred while processing your request. Message: " + ex.Message;
                    hasValidationErrros = true;
                    ShowPopUp = true;

                    return;
                }
                finally
                {
                    IsBusy = false;
                }
            });

            if (hasValidationErrros)
            {
                IsBusy = false;
                return;
            }

            // On success the items, the counter and the computed totals are reset before
            // navigating, so returning to this page shows an empty claim.
            if (claimLimit != null)
            {
                if (Items != null && Items.Count >= 1)
                {
                    this.claimItemsCounter = 0;
                    this.Items.Clear();  //This clears all of our claims since the claim has been submitted!!!!!

                    this.RaiseReadOnlyPropertyChanges();
                }
               await Shell.Current.GoToAsync($"{nameof(ClaimSubmissionSuccessPage)}");
            }
            else
            {
                ViewModelProcessMessage = "Claim upload was not successful; please try again";
                ShowPopUp = true;
            }
        }

        /// <summary>
        /// Adds an item only when the last existing item passes Validate. Earlier items are marked
        /// inactive and the new item becomes the active one with the next number; with two items,
        /// the new one gets SrNo 3.
        /// </summary>
        private void ExecuteAddNewClaimItem()
        {
            if (this.Items == null)
            {
                return;
            }

            if (this.Items != null && this.Items.Count >= 1)
            {
                var lastClaim = this.Items.Last();

                if (!lastClaim.Validate())
                    return;

                this.Items.ForEach(claim => claim.IsActive = false);
            }

            this.claimItemsCounter++;

            // The new item is offered the eligible expense list of the selected plan.
            if (this.IsPhspClaimingSelected)
            {
                this.Items.Add(new ClaimDetailsViewModel(this.PhspEligibleExpenses) { SrNo = this.claimItemsCounter, IsActive = true });
            }

            if (isCcwClaimingSelected)
            {
                this.Items.Add(new ClaimDetailsViewModel(this.CcwEligibleExpenses) { SrNo = this.claimItemsCounter, IsActive = true });
            }

            // Subscribing lets Amount edits on the item refresh the totals. ExecuteRemoveClaimItem
            // detaches this handler again.
            this.Items.Last()
                .PropertyChanged += ClaimDetailsViewModel_PropertyChanged;

        }

        /// <summary>
        /// Only Amount changes affect the totals, so other item property changes are ignored.
        /// </summary>
        private void ClaimDetailsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Amount")
            {
                RaiseReadOnlyPropertyChanges();
            }
        }
        /// <summary>
        /// These three properties are computed and have no setters, so their bindings update only
        /// when this method raises PropertyChanged for them.
        /// </summary>
        private void RaiseReadOnlyPropertyChanges()
        {
            this.OnPropertyChanged(nameof(ModelViewTotalAvailableAmount));
            this.OnPropertyChanged(nameof(CanAddNewItem));
            this.OnPropertyChanged(nameof(ModelViewAllItemsAmount));
        }

        /// <summary>
        /// Removes the given item, renumbers the remaining items from 1 in list order and detaches
        /// the Amount handler. With items 1, 2 and 3, removing item 2 turns the old item 3 into 2.
        /// Does nothing when the counter is zero.
        /// </summary>
        private void ExecuteRemoveClaimItem(ClaimDetailsViewModel claimDetailsViewModel)
        {
            this.ShowPopUp = false;
            this.ViewModelProcessMessage = string.Empty;

            if (this.claimItemsCounter == 0)
            {
                return;
            }

            this.Items.Remove(claimDetailsViewModel);

            int i = 1;
            foreach (var claim in this.Items)
            {
                claim.SrNo = i;
                i++;
            }

            try
            {
                claimDetailsViewModel.PropertyChanged -= this.ClaimDetailsViewModel_PropertyChanged;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            this.claimItemsCounter--;
            this.RaiseReadOnlyPropertyChanges();

        }

        public bool ShowPopUp
        {
            get => showPopUp; set
            {
                SetProperty(ref showPopUp, value);
            }
        }

        public string ViewModelProcessMessage
        {
            get => viewModelProcessMessage; set
            {
                SetProperty(ref viewModelProcessMessage, value);
            }
        }

        public bool IsPhspClaimingSelected
        {
            get => isPhspClaimingSelected;
            set
            {
                // The change goes through SetProperty, whose notification
                // MakeAClaimViewModel_PropertyChanged watches to clear items. The totals are then
                // refreshed for the new plan.
                SetProperty(ref isPhspClaimingSelected, value);
                RaiseReadOnlyPropertyChanges();
            }
        }
        public bool IsCcwClaimingSelected
        {
            get => isCcwClaimingSelected;
            set
            {
                SetProperty(ref isCcwClaimingSelected, value);
                RaiseReadOnlyPropertyChanges();
            }

        }

        /// <summary>
        /// Subscribed only between OnAppearing and OnDisappearing. Switching plans discards the
        /// existing items, because they were built from the other plan's expense list.
        /// </summary>
        private void MakeAClaimViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.IsPhspClaimingSelected) || e.PropertyName == nameof(this.IsCcwClaimingSelected))
            {
                if (this.Items != null && this.Items.Count >= 1)
                {
                    this.claimItemsCounter = 0;
                    this.Items.Clear();
                }
            }
        }

        public decimal CurrentYearTotalWellnessAmount
        {
            get => currentYearTotalWellnessAmount;

            set { SetProperty(ref currentYearTotalWellnessAmount, value); }
        }
        public decimal CurrentYearTotalHsaAmount
        {
            get => currentYearTotalHsaAmount;

            set { SetProperty(ref currentYearTotalHsaAmount, value); }
        }

        public decimal CurrentYearWellnessClaimsAmount
        {
            get => currentYearWellnessClaimsAmount;

            set { SetProperty(ref currentYearWellnessClaimsAmount, value); }
        }
        public decimal CurrentYearHsaClaimsAmount
        {
            get => currentYearHsaClaimsAmount;

            set { SetProperty(ref currentYearHsaClaimsAmount, value); }
        }

        public decimal CurrentYearTotalAvailableWellnessAmount
        {
            get => currentYearTotalAvailableWellnessAmount;

            set { SetProperty(ref currentYearTotalAvailableWellnessAmount, value); }
        }
        public decimal CurrentYearTotalAvailableHsaAmount
        {
            get => currentYearTotalAvailableHsaAmount;

            set { SetProperty(ref currentYearTotalAvailableHsaAmount, value); }
        }

        /// <summary>
        /// Hooks the plan-change handler, then loads the expense lists before the balances.
        /// OnPropertyChanged(null) then tells the bindings that every property may have changed,
        /// including the plan flags that were set directly on their fields.
        /// </summary>
        public async  void OnAppearing()
        {
            this.PropertyChanged += this.MakeAClaimViewModel_PropertyChanged;

            Title = "Make A Claim";
            IsBusy = false;
            ShowPopUp = false;

            await this.GetEligibleExpenses();
            await this.GetBenefitsSummary();

            base.OnPropertyChanged(null);
        }
        /// <summary>
        /// Undoes the subscription made in OnAppearing, so plan changes while the page is hidden do
        /// not clear items. It also resets the pop-up state.
        /// </summary>
        public void OnDisappearing()
        {
            this.PropertyChanged -= this.MakeAClaimViewModel_PropertyChanged;

            IsBusy = false;
            ShowPopUp = false;
            this.ViewModelProcessMessage = string.Empty;
        }

        /// <summary>
        /// Requires a connection. Fills the per-plan lists from a dictionary keyed by plan
        /// component and ignores any other keys. A null or empty result shows a message and leaves
        /// the lists as they were.
        /// </summary>
        private async Task GetEligibleExpenses()
        {
            this.ViewModelProcessMessage = string.Empty;
            this.ShowPopUp = false;
            this.IsBusy = false;

            if (!connectionService.IsConnected)
            {
                this.ViewModelProcessMessage = "No internet connection!";
                this.ShowPopUp = true;
                return;
            }

            await Task.Run(async () =>
            {
                IsBusy = true;
                ShowPopUp = false;

                try
                {
                    var eligibleExpensesAndPlans = await employeeService.GetEligibleExpensesForLoggedInEmployee();

                    if (eligibleExpensesAndPlans == null || eligibleExpensesAndPlans.Count <= 0)
                    {
                        this.ViewModelProcessMessage = "App was not able to find the eligible expenses; this issue might be resolved if you logout and login again";
                        this.ShowPopUp = true;
                        return;
                    }

                    foreach (var expense in eligibleExpensesAndPlans)
                    {
                        if (expense.Key == CalriRenPlanComponent.PHSP)
                        {
                            this.phspEligibleExpenses = expense.Value;
                        }

                        if (expense.Key == CalriRenPlanComponent.CCW)
                        {
                            this.ccwEligibleExpenses = expense.Value;
                        }
                    }

                    // When no plan is chosen yet, PHSP becomes the default, or CCW when only CCW has
                    // eligible expenses. The fields are set directly, so no item clearing or change
                    // event happens until the OnPropertyChanged(null) in OnAppearing.
                    if (!this.isCcwClaimingSelected && !this.isPhspClaimingSelected)
                    {
                        this.isPhspClaimingSelected = this.phspEligibleExpenses != null;
                        this.isCcwClaimingSelected = !this.isPhspClaimingSelected;
                    }
                }
                catch (Exception ex)
                {
                    this.ViewModelProcessMessage = "An error occurred while getting the list of eligible expenses. Message: " + ex.Message;
                    this.ShowPopUp = true;
                    return;
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }

        public List<ClaimExpense> PhspEligibleExpenses
        {
            get => this.phspEligibleExpenses;
        }
        public List<ClaimExpense> CcwEligibleExpenses
        {
            get => this.ccwEligibleExpenses;
        }
        public ObservableCollection<ClaimDetailsViewModel> Items { get; }
        /// <summary>
        /// Sum of every item's Amount, recomputed on each read.
        /// </summary>
        public decimal? ModelViewAllItemsAmount
        {
            get { return this.SumModelViewAllItemsAmount(); }
        }
        public decimal? ModelViewTotalAvailableAmount
        {
            get
            {
                return this.CalculateTotalModelViewAvailableAmount();
            }
        }

        /// <summary>
        /// True only while some balance remains. With 500 available and items totalling exactly
        /// 500, the remainder is 0 and no new item can be added.
        /// </summary>
        public bool CanAddNewItem
        {
            get
            {
                if (ModelViewTotalAvailableAmount > 0M)
                    return true;

                return false;
            }
        }

        public bool TermsAccepted
        {
            get => termsAccepted;

            set
            {
                SetProperty(ref termsAccepted, value);
            }
        }

        /// <summary>
        /// Starts from zero, so an empty item list gives a total of 0.00.
        /// </summary>
        private decimal? SumModelViewAllItemsAmount()
        {
            decimal? sum = 0.00M;
            foreach (var claim in this.Items)
            {
                sum = sum + claim.Amount;
            }

            return sum;
        }

        /// <summary>
        /// Available balance of the selected plan minus the item total; 500 available with items of
        /// 120 and 80 gives 300. PHSP reads the HSA figure and CCW reads the wellness figure. If
        /// both flags are set, the CCW branch runs last and its figure is used.
        /// </summary>
        private decimal? CalculateTotalModelViewAvailableAmount()
        {
            decimal resultAmount = 0.00M;

            if (this.isPhspClaimingSelected)
            {
                resultAmount = this.CurrentYearTotalAvailableHsaAmount;
            }

            if (this.IsCcwClaimingSelected)
            {
                resultAmount = this.CurrentYearTotalAvailableWellnessAmount;
            }

            // A null item total counts as zero.
            decimal updatedAmount = resultAmount - (this.ModelViewAllItemsAmount != null ? this.ModelViewAllItemsAmount.Value : 0.00M);

            return updatedAmount;
        }

        /// <summary>
        /// Fixed declaration texts shown by the view; the user's acceptance is recorded through
        /// TermsAccepted.
        /// </summary>
        public string TermsOne
        {
            get
            {
                return "** I hereby authorize the release of any information or records of this claim to the plan administrator(FenlaTia Inc.) and certify that the information given is true and correct to the best of my knowledge";
            }
        }

        public string TermsTwo
        {
            get
            {
                return "** I understand that FenlaTia might contact me for a claim audit check within one year of submitting my claim. I will supply them with my original receipts within 30 days of their request. I do know that if I cannot provide my receipts or if there are any issues, my claim can be rejected and my claim can be cancelled and the paid funds will be pulled from my bank account";
            }
        }

        public string TermsThree
        {
            get
            {
                return "** I understand that I am responsible for keeping my original receipts for 6 years for Canada Revenue Services auditing purposes";
            }
        }

        /// <summary>
        /// Loads the wallet balances for the current period after several eligibility checks. Each
        /// failing check shows a message and leaves the balances unchanged.
        /// </summary>
        public async Task GetBenefitsSummary()
        {
            this.ViewModelProcessMessage = string.Empty;
            this.ShowPopUp = false;
            this.IsBusy = false;

            if (!connectionService.IsConnected)
            {
                this.ViewModelProcessMessage = "No internet connection!";
                this.ShowPopUp = true;
                return;
            }

            await Task.Run(async () =>
            {
                IsBusy = true;
                ShowPopUp = false;

                try
                {
                    var employee = await employeeService.GetLoggedInEmployee();
                    var currentPeriod = await periodService.GetCurrentPeriod();

                    if (employee == null || currentPeriod == null)
                    {
                        this.ViewModelProcessMessage = "An error occurred while getting the data. The issue might be resolved if you try logout and login again.";
                        this.ShowPopUp = true;
                        return;
                    }

                    if (employee.HasEmployeeDualBenefits == true)
                    {
                        // Blocks when the dual-benefit wallet has no setup year, or when its setup
                        // year is earlier than the year the current period starts.
                        if (employee.EmployeeWalletSetupYear == null ||
                            employee.EmployeeWalletSetupYear < currentPeriod.PeriodStartDate.Year)
                        {
                            this.ViewModelProcessMessage = "You have not allocated your new benefits for the year. Please login to your employee portal at www.fenlatia.example to allocate your funds. You will be able to make your claim when you are done!";
                            this.ShowPopUp = true;
                            return;
                        }
                    }


                    // Rule Check
                    if (employee.EmployeeEligibilityDate != null && employee.EmployeeEligibilityDate.Value.Year != 1900 && employee.EmployeeEligibilityDate > DateTime.Now)
                    {
                        this.ViewModelProcessMessage = "You are not yet eligible to claim any benefits.";
                        this.ShowPopUp = true;
                        return;
                    }

                    // Rule Check
                    if (employee.EmployeeEligibilityDate != null && employee.EmployeeEligibilityDate.Value.Year == 1900 )
                    {
                        if (employee.DefaultBenefitEligibilityDate != null && employee.DefaultBenefitEligibilityDate > DateTime.Now)
                        {
                            this.ViewModelProcessMessage = "You are not yet eligible to claim any benefits.";
                            this.ShowPopUp = true;
                            return;
                        }
                    }


                    // Missing wallet figures become zero, so the balance calculation and
                    // CanAddNewItem then treat the plan as having nothing available.
                    this.CurrentYearTotalWellnessAmount = employee.WellnessWalletAmount != null ? employee.WellnessWalletAmount.Value : 0.00M;
                    this.CurrentYearTotalHsaAmount = employee.HsaWalletAmount != null ? employee.HsaWalletAmount.Value : 0.00M;

                    this.CurrentYearWellnessClaimsAmount = employee.CurrentYearTotalWellnessClaimsAmount != null ? employee.CurrentYearTotalWellnessClaimsAmount.Value : 0.00M;
                    this.CurrentYearHsaClaimsAmount = employee.CurrentYearTotalHsaClaimsAmount != null ? employee.CurrentYearTotalHsaClaimsAmount.Value : 0.00M;

                    this.CurrentYearTotalAvailableWellnessAmount = employee.CurrentYearTotalWellnessAvailableAmount != null ? employee.CurrentYearTotalWellnessAvailableAmount.Value : 0.00M;
                    this.CurrentYearTotalAvailableHsaAmount = employee.CurrentYearTotalHsaAvailableAmount != null ? employee.CurrentYearTotalHsaAvailableAmount.Value : 0.00M;

                }
                catch (Exception ex)
                {
                    this.ViewModelProcessMessage = "An error occurred while determining benefit limits. Message: " + ex.Message;
                    this.ShowPopUp = true;
                    return;
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// True only when both plans have at least one eligible expense. It drives
        /// EligibleExpenseTypeText.
        /// </summary>
        public bool HasDualBenefits
        {
            get
            {
                return
                    this.phspEligibleExpenses != null && this.phspEligibleExpenses.Count >= 1
                    && this.ccwEligibleExpenses != null && this.ccwEligibleExpenses.Count >= 1;
            }
        }

        public string EligibleExpenseTypeText
        {
            get
            {
                if (!HasDualBenefits)
                    return "Available Benefit";

                return "Choose Benefit";
            }
        }

    }
}
