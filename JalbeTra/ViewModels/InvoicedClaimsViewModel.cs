/*
 * Lists the logged-in employee's online claims for one plan component, one calendar year and one
 * status, and opens the documents page for a chosen claim. PlanType and the year's date range are
 * passed to the employee service, while Status is applied afterwards to the returned claims. Items
 * is cleared and refilled on the main thread from a thread-pool task. While the page is shown, a
 * PropertyChanged handler raises IsBusy whenever one of the three filters changes. OnAppearing
 * adds that handler and OnDisappearing removes it, so the two calls must come in pairs.
 */
using JalbeTra.Contracts.Data;
using JalbeTra.Contracts.Enums;
using JalbeTra.Contracts.General;
using JalbeTra.Models;
using JalbeTra.Views;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalbeTra.ViewModels
{
    public class InvoicedClaimsViewModel : BaseViewModel
    {
        private readonly IConnectionService connectionService;
        private readonly IAppUserService appUserService;
        private readonly IEmployeeService employeeService;
        private ClaimDetails selectedItem;
        /// <summary>
        /// The defaults are the PHSP plan component, status CMP and the current year, so the first
        /// load needs no choice from the user.
        /// </summary>
        private CalriRenPlanComponent planType = CalriRenPlanComponent.PHSP;
        private Status status = Status.CMP;
        private bool showPopUp = false;
        private string loginProcessMessage = string.Empty;
        private int selectedYear = DateTime.Now.Year;
        private readonly int[] financialYears;
        public Command LoadItemsCommand { get; }
        public Command<ClaimDetails> ItemTapped { get; }
        public ObservableCollection<ClaimDetails> Items { get; }
        /// <summary>
        /// The range spans the whole of SelectedYear, from 1 January to 31 December of that year,
        /// and is rebuilt on every read.
        /// </summary>
        public DateTime FromDate
        {
            get => new DateTime(SelectedYear, 1, 1);
        }
        public DateTime ToDate
        {
            get => new DateTime(SelectedYear, 12, 31);
        }
        public CalriRenPlanComponent PlanType
        {
            get => planType;
            set => SetProperty(ref planType, value);
        }
        public Status Status
        {
            get => status;
            set => SetProperty(ref status, value);
        }

        public ClaimDetails SelectedItem
        {
            get => selectedItem;
            set
            {
                SetProperty(ref selectedItem, value);
                OnItemSelected(value);
            }
        }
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
        public int SelectedYear
        {
            get => selectedYear;
            set => SetProperty(ref selectedYear, value);
        }
        public int[] FinancialYears => financialYears;

        public InvoicedClaimsViewModel(IConnectionService connectionService, IAppUserService appUserService, IEmployeeService employeeService)
        {
            Title = "Claims: Invoiced & Pending";
            // Fixed at construction to the current year and the two before it, newest first; for a
            // current year N the list is N, N-1, N-2.
            financialYears = new int[] { DateTime.Now.Year, DateTime.Now.Year - 1, DateTime.Now.Year - 2 };
            this.connectionService = connectionService;
            this.appUserService = appUserService;
            this.employeeService = employeeService;
            Items = new ObservableCollection<ClaimDetails>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
            ItemTapped = new Command<ClaimDetails>(OnItemSelected);
        }

        /// <summary>
        /// Only the three filter names count; setting IsBusy raises PropertyChanged too, but its
        /// name is not in the list, so the handler does not re-enter.
        /// </summary>
        private void InvoicedClaimsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PlanType) || e.PropertyName == nameof(SelectedYear) || e.PropertyName == nameof(Status))
            {
                IsBusy = true;
            }
        }

        public void OnAppearing()
        {
            IsBusy = true;
            ShowPopUp = false;
            SelectedItem = null;
            // Each OnAppearing adds one more handler, so without the matching OnDisappearing,
            // repeated visits would stack handlers and each change would run several of them.
            PropertyChanged += InvoicedClaimsViewModel_PropertyChanged;
        }

        public void OnDisappearing()
        {
            PropertyChanged -= InvoicedClaimsViewModel_PropertyChanged;
        }

        private async void OnItemSelected(ClaimDetails obj)
        {
            if (obj == null)
                return;
            // Builds a route like ClaimDocumentsPage?ClaimQueueId=42, and the QueryProperty on
            // ClaimDocumentsViewModel copies 42 into its ClaimQueueId.
            await Shell.Current.GoToAsync($"{nameof(ClaimDocumentsPage)}?{nameof(ClaimDocumentsViewModel.ClaimQueueId)}={obj.EmployeeClaimQueueId}");
        }

        private async Task ExecuteLoadItemsCommand()
        {
            // When offline, IsBusy is cleared so the busy indicator stops, and the message popup
            // is shown instead of a fetch.
            if (!connectionService.IsConnected)
            {
                LoginProcessMessage = "No internet connection!";
                ShowPopUp = true;
                IsBusy = false;
                return;
            }

            await Task.Run(async () =>
            {
                try
                {
                    // The bound list is changed on the main thread, as a phone's list view needs.
                    Device.BeginInvokeOnMainThread(() => Items.Clear());
                    IsBusy = true;
                    ShowPopUp = false;
                    // Clearing the selection goes through OnItemSelected, which returns at once on
                    // null.
                    SelectedItem = null;

                    // The call passes the fixed arguments 0 and 1000 with the year's range and the
                    // plan; the status filter is not sent.
                    var employeeClaims = await employeeService.GetLoggedInEmployeeOnlineClaims(0, 1000, FromDate, ToDate, PlanType);
                    if (employeeClaims == null)
                    {
                        LoginProcessMessage = "App was not able to find any data; this issue might be resolved if you logout and login again";
                        ShowPopUp = true;
                        // This return is inside the try, so the finally still clears IsBusy.
                        return;
                    }

                    foreach (var claimDetail in employeeClaims.ClaimDetails)
                    {
                        // Claims with any other status are dropped here; for example, with Status
                        // CMP only CMP claims reach Items.
                        if (claimDetail.Status == Status)
                        {
                            Device.BeginInvokeOnMainThread(() => Items.Add(claimDetail));
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoginProcessMessage = $"An error occurred while getting the data. Message: {ex.Message}";
                    ShowPopUp = true;
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }
    }
}
