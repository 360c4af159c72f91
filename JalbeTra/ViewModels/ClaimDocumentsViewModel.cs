/*
 * Lists the documents attached to one claim queue entry and opens a chosen document as an image in
 * a popup. The queue id arrives through Shell navigation into ClaimQueueId, and LoadItemsCommand
 * fetches that entry's documents on a thread-pool task, then clears and refills Items on the main
 * thread. Selecting a row, through SelectedItem or ItemTapped, calls OnItemSelected, which
 * downloads the document bytes and builds HeaderTemplate and ContentTemplate before raising
 * ShowDocImagePopUp. PDFs are not downloaded. PDFs and any failure are reported through
 * ViewModelProcessMessage with ShowPopUp.
 */
using JalbeTra.Contracts.Data;
using JalbeTra.Contracts.General;
using JalbeTra.Models;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalbeTra.ViewModels
{
    /// <summary>
    /// Shell copies the ClaimQueueId query parameter into the property of that name, as in the
    /// route InvoicedClaimsViewModel builds, ClaimDocumentsPage?ClaimQueueId=42.
    /// </summary>
    [QueryProperty(nameof(ClaimQueueId), nameof(ClaimQueueId))]
    public class ClaimDocumentsViewModel : BaseViewModel
    {
        private readonly IConnectionService connectionService;
        private readonly IAppUserService appUserService;
        private readonly IEmployeeService employeeService;
        private ClaimQueueDocument selectedItem;
        private DataTemplate headerTemplate;
        private DataTemplate contentTemplate;
        /// <summary>
        /// Two popups are kept apart: ShowPopUp goes with a text message in
        /// ViewModelProcessMessage, while ShowDocImagePopUp goes with the templates built for a
        /// downloaded document.
        /// </summary>
        private bool showPopUp = false;
        private bool showDocImagePopUp = false;
        private string vieModelProcessMessage = string.Empty;
        private int claimQueueId;
        /// <summary>
        /// A busy flag for the document download alone, separate from IsBusy, which the list load
        /// sets and clears.
        /// </summary>
        private bool isBusyWhileGettingDoc = false;

        public int ClaimQueueId
        {
            get
            {
                return claimQueueId;
            }
            // The setter raises no change notification; the value is read only when
            // ExecuteLoadItemsCommand runs, so a new id takes effect on the next load.
            set
            {
                claimQueueId = value;
            }
        }
        public Command LoadItemsCommand { get; }
        public Command<ClaimQueueDocument> ItemTapped { get; }
        public ObservableCollection<ClaimQueueDocument> Items { get; }
        public ClaimQueueDocument SelectedItem
        {
            get => selectedItem;
            // Setting a row also opens it; setting null, as OnAppearing does, only clears the
            // selection because OnItemSelected ignores null.
            set
            {
                SetProperty(ref selectedItem, value);
                OnItemSelected(value);
            }
        }
        public string ViewModelProcessMessage
        {
            get => vieModelProcessMessage;
            set => SetProperty(ref vieModelProcessMessage, value);
        }
        public bool ShowPopUp
        {
            get => showPopUp;
            set => SetProperty(ref showPopUp, value);
        }
        public bool ShowDocImagePopUp
        {
            get => showDocImagePopUp;
            set => SetProperty(ref showDocImagePopUp, value);
        }
        public bool IsBusyWhileGettingDoc
        {
            get => isBusyWhileGettingDoc;
            set => SetProperty(ref isBusyWhileGettingDoc, value);
        }
        public DataTemplate HeaderTemplate
        {
            get => headerTemplate;
            set
            {
                SetProperty(ref headerTemplate, value);
            }
        }
        public DataTemplate ContentTemplate
        {
            get => contentTemplate;
            set
            {
                SetProperty(ref contentTemplate, value);
            }
        }

        public ClaimDocumentsViewModel(IConnectionService connectionService, IAppUserService appUserService, IEmployeeService employeeService)
        {
            Title = "Claim Documents";
            this.connectionService = connectionService;
            this.appUserService = appUserService;
            this.employeeService = employeeService;
            Items = new ObservableCollection<ClaimQueueDocument>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
            // Tapping a row takes the same path as setting SelectedItem, through OnItemSelected.
            ItemTapped = new Command<ClaimQueueDocument>(OnItemSelected);
        }

        /// <summary>
        /// Resets the page each time it is shown: IsBusy is raised, any earlier message popup is
        /// hidden, and the selection is cleared without reopening a document.
        /// </summary>
        public void OnAppearing()
        {
            IsBusy = true;
            ShowPopUp = false;
            SelectedItem = null;
        }

        /// <summary>
        /// Downloads the document with the given id and turns it into the image popup's header and
        /// content; the whole body runs on a thread-pool task, so the service call does not hold
        /// the caller's thread.
        /// </summary>
        private async Task GetDocStreamOfSelectedItem(int documentId, string fileType)
        {
            ShowPopUp = false;
            await Task.Run(async () =>
            {
                IsBusyWhileGettingDoc = true;
                ShowDocImagePopUp = false;
                ShowPopUp = false;

                // The extension test ignores case, so ".PDF" also lands here; this return sits
                // outside the try, so the busy flag has to be cleared by hand before it.
                if (fileType.ToLower() == ".pdf")
                {
                    ViewModelProcessMessage = "Showing a PDF type using a modal is not currently supported, but it is coming soon! We are sorry for any inconvenience this may cause. You may use our website instead, which shows PDF type in addition to the images.";
                    ShowPopUp = true;
                    IsBusyWhileGettingDoc = false;
                    return;
                }

                try
                {

                    var document = await employeeService.GetEmployeeClaimQueueDocumentByDocumentId(documentId);
                    if (document != null)
                    {
                        // The downloaded bytes are wrapped once here; GenerateContentTemplate
                        // copies them again for each image load.
                        MemoryStream stream = new MemoryStream(document.Content) { Position = 0 };
                        GenerateHeaderTemplate(documentId);
                        GenerateContentTemplate(stream);
                        // The popup is raised only after both templates are assigned, so it opens
                        // on this document's header and image.
                        ShowDocImagePopUp = true;
                    }
                    else
                    {
                        // A null result from the service is reported as not found, and only the
                        // message popup is shown.
                        ViewModelProcessMessage = "App was not able to download the image. File was not found!";
                        ShowPopUp = true;
                    }

                }
                catch (Exception ex)
                {
                    ViewModelProcessMessage = $"App was not able to download the image. Message: {ex.Message}";
                    ShowPopUp = true;
                }
                finally
                {
                    // Runs on every path through the try, including the not-found and error cases.
                    IsBusyWhileGettingDoc = false;
                }
            });
        }

        private async Task ExecuteLoadItemsCommand()
        {
            // Offline, the busy flag that OnAppearing or a pull set is cleared, so the refresh
            // indicator stops and a later pull can try again.
            if (!connectionService.IsConnected)
            {
                ViewModelProcessMessage = "No internet connection!";
                ShowPopUp = true;
                IsBusy = false;
                return;
            }

            // The fetch runs on a thread-pool task; the early return for a null list is inside the
            // try, so the finally still clears IsBusy.
            await Task.Run(async () =>
            {
                IsBusy = true;
                ShowPopUp = false;

                try
                {
                    // The list is cleared first, so a failed or empty fetch leaves it empty rather
                    // than stale. The bound list is changed on the main thread, as a phone's list view
                    // needs.
                    Device.BeginInvokeOnMainThread(() => Items.Clear());
                    // Uses whatever ClaimQueueId the last navigation supplied.
                    var itemList = await employeeService.GetEmployeeClaimQueueDocumentsByClaimQueueId(ClaimQueueId);
                    if (itemList == null)
                    {
                        ViewModelProcessMessage = "App was not able to find any data; this issue might be resolved if you logout and login again";
                        ShowPopUp = true;
                        return;
                    }
                    foreach (var item in itemList)
                    {
                        // Each item is queued to the main thread separately; the Clear above was
                        // queued first, so it runs before any of these adds.
                        Device.BeginInvokeOnMainThread(() => Items.Add(item));
                    }
                }
                catch (Exception ex)
                {
                    ViewModelProcessMessage = $"An error occurred while getting the data. Message: {ex.Message}";
                    ShowPopUp = true;
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// The header shows the document id as its text, so id 42 reads "42", in small white text
        /// on the app's "Primary" resource colour; that resource is looked up each time the
        /// template builds its label, not when the template is created.
        /// </summary>
        private void GenerateHeaderTemplate(int documentId)
        {
            HeaderTemplate = new DataTemplate(() =>
            {
                Label label = new Label
                {
                    Text = documentId.ToString(),
                    BackgroundColor = (Color)Application.Current.Resources["Primary"],
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.White,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    Padding = new Thickness(10, 2, 10, 2)

                };
                return label;
            });
        }
        /// <summary>
        /// Each image the template builds reads its own copy of the bytes and fills the area with
        /// AspectFill, scaling to cover it and clipping the overflow.
        /// </summary>
        private void GenerateContentTemplate(MemoryStream documentStream)
        {
            ContentTemplate = new DataTemplate(() =>
            {
                var image = new Image
                {
                    Source = ImageSource.FromStream(() =>
                      {
                          // Each load gets its own stream over the document's bytes, since an
                          // image source reads its stream to the end and disposes it.
                          return new MemoryStream(documentStream.ToArray());
                      }),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFill
                };
                return image;
            });
        }
        /// <summary>
        /// async void lets it serve both the SelectedItem setter and the ItemTapped command; null
        /// is ignored, so clearing the selection opens nothing.
        /// </summary>
        private async void OnItemSelected(ClaimQueueDocument obj)
        {
            if (obj == null)
                return;
            await GetDocStreamOfSelectedItem(obj.Id, obj.FileType);
        }
    }
}
