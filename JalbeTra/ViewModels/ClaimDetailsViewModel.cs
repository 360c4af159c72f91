/*
 * Holds one claim line item: patient, date, amount, an expense type chosen from a supplied list,
 * and an attached receipt. Three commands fill the receipt from the camera, the photo library or a
 * file picker; each reads the file into bytes, stores a possibly compressed copy for upload, and
 * builds a preview from the uncompressed bytes. Failures set ViewModelProcessMessage and ShowPopUp
 * rather than throwing. Validate stops at the first failing field, after which
 * ParseClaimDetailsFromViewModel copies the fields into a ClaimDetails.
 */
namespace JalbeTra.ViewModels
{
    using JalbeTra.Contracts.General;
    using JalbeTra.Models;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using Microsoft.AppCenter.Crashes;

    public class ClaimDetailsViewModel : BaseViewModel
    {
        private int srNo;
        /// <summary>
        /// Starts at the current time, so Validate's default-date check passes unless a caller sets
        /// the date to DateTime's default value.
        /// </summary>
        private DateTime date = DateTime.Now;
        private string patientName;
        private ClaimExpense selectedExpenseType;
        private bool showPopUp;
        private bool isActive = true;
        private string viewModelProcessMessage;
        private List<ClaimExpense> eligibleExpenses;
        private string fileName;
        /// <summary>
        /// Every receipt command clears this at its start; the camera and photo commands set it
        /// true once a photo is loaded and clear it again in each catch branch, while the file
        /// picker never sets it true.
        /// </summary>
        private bool isCameraOperating = false;
        private ImageSource selectedFileImageSource;
        /// <summary>
        /// Nullable so an empty entry stays distinct from zero; Validate rejects null and
        /// negatives, and rejects zero unless the expense type is supporting documents.
        /// </summary>
        private decimal? amount;
        /// <summary>
        /// Bytes that ParseClaimDetailsFromViewModel sends as the document; for images over the
        /// compression threshold this is the compressed copy, while every preview is built from the
        /// original bytes.
        /// </summary>
        private byte[] selectedFileImageBuffer;

        public Command OpenFilePicker { get; }

        public Command OpenCameraDialogue { get; }

        public Command OpenPhotoPickerDialogue { get; }

        public int SrNo
        {
            get => this.srNo;
            set => this.SetProperty(ref this.srNo, value);
        }

        public DateTime Date
        {
            get => this.date;
            set => this.SetProperty(ref this.date, value);
        }

        public string PatientName
        {
            get => this.patientName;
            set => this.SetProperty(ref this.patientName, value);
        }

        public ClaimExpense SelectedExpenseType
        {
            get => this.selectedExpenseType;
            set => this.SetProperty(ref this.selectedExpenseType, value);
        }

        public ImageSource SelectedFileImageSource
        {
            get => this.selectedFileImageSource;
            set => this.SetProperty(ref this.selectedFileImageSource, value);
        }

        public decimal? Amount
        {
            get => this.amount;
            set => this.SetProperty(ref this.amount, value);
        }

        public string FileName
        {
            get => this.fileName;
            set => this.SetProperty(ref this.fileName, value);
        }

        public bool ShowPopUp
        {
            get => this.showPopUp;
            set => this.SetProperty(ref this.showPopUp, value);
        }

        public bool IsCameraOperating
        {
            get => this.isCameraOperating;
            set => this.SetProperty(ref this.isCameraOperating, value);
        }

        public bool IsActive
        {
            get => this.isActive;
            set => this.SetProperty(ref this.isActive, value);
        }

        public string ViewModelProcessMessage
        {
            get => this.viewModelProcessMessage;
            set => this.SetProperty(ref this.viewModelProcessMessage, value);
        }

        /// <summary>
        /// Returns the list passed to the constructor itself, so changes made to that list by its
        /// owner show through here.
        /// </summary>
        public List<ClaimExpense> EligibleExpenses => this.eligibleExpenses;

        public ClaimDetailsViewModel(List<ClaimExpense> eligibleClaimExpenses)
        {
            this.OpenFilePicker = new Command(async () => await this.ExecuteOpenFilePicker());
            this.OpenCameraDialogue = new Command(async () => await this.ExecuteOpenCameraDialogue());
            this.OpenPhotoPickerDialogue = new Command(async () => await this.ExecuteOpenPhotoPickerDialogue());
            this.eligibleExpenses = eligibleClaimExpenses;
        }

        /// <summary>
        /// Clears any earlier message and popup, then checks in order: patient name, date, amount,
        /// expense type, the zero-amount rule and the receipt. On the first failure it sets a
        /// message prefixed with the item number padded to three digits, shows the popup and
        /// returns false; for example SrNo 7 gives "Item 007 -- ...". So one call reports at most
        /// one problem.
        /// </summary>
        public bool Validate()
        {
            this.ViewModelProcessMessage = string.Empty;
            this.ShowPopUp = false;
            if (string.IsNullOrWhiteSpace(this.patientName))
            {
                this.ViewModelProcessMessage = $"Item {this.SrNo:000} -- Patient Name is required";
                this.ShowPopUp = true;
                return false;
            }

            if (this.Date == default)
            {
                this.ViewModelProcessMessage = $"Item {this.SrNo:000} -- A valid date is required";
                this.ShowPopUp = true;
                return false;
            }

            // A missing amount fails here with the less-than-zero message; an amount of exactly
            // zero passes on to the expense-type rule below.
            if (!this.Amount.HasValue || this.Amount < 0.00M)
            {
                this.ViewModelProcessMessage = $"Item {this.SrNo:000} -- Amount cannot be less than zero";
                this.ShowPopUp = true;
                return false;
            }

            if (this.SelectedExpenseType == null)
            {
                this.ViewModelProcessMessage = $"Item {this.SrNo:000} -- Type of expense cannot be empty";
                this.ShowPopUp = true;
                return false;
            }

            // SelectedExpenseType is non-null here because of the check above. The Value is
            // lowercased before comparing, so "SupportingDocs" in any casing allows a zero amount;
            // every other type needs an amount above zero.
            if (this.SelectedExpenseType.Value.ToLower() != "supportingdocs")
            {
                if (this.Amount == 0.00M)
                {
                    this.ViewModelProcessMessage = $"Item {this.SrNo:000} -- Amount cannot be zero, unless " + 
                        $"uploading supporting document";
                    this.ShowPopUp = true;
                    return false;
                }
            }

            // A receipt counts as chosen only when a preview image source exists and is not empty;
            // a picked file whose name fails the extension check never sets one.
            if (this.SelectedFileImageSource == null || this.SelectedFileImageSource.IsEmpty)
            {
                this.ViewModelProcessMessage = $"Item {this.SrNo:000} -- Please choose a receipt; use camera or local file";
                this.ShowPopUp = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Call only after Validate succeeds, since a null SelectedExpenseType makes the Value
        /// access throw. Document carries the stored upload bytes, not the preview's bytes.
        /// </summary>
        public ClaimDetails ParseClaimDetailsFromViewModel()
        {
            return new ClaimDetails
            {
                Amount = this.Amount,
                Date = this.Date,
                ExpenseType = this.SelectedExpenseType.Value,
                PatientName = this.PatientName,
                Document = this.selectedFileImageBuffer,
                FileName = this.FileName
            };
        }

        /// <summary>
        /// Looks up the platform storage permission service, checks its status and requests it once
        /// if not granted; returns false with a popup message when the service is missing or the
        /// request is not granted.
        /// </summary>
        private async Task<bool> ProcessDevicePermissions()
        {
            IReadWriteExtStoragePermissionService readWriteStoragePermissionService =
                DependencyService.Get<IReadWriteExtStoragePermissionService>();

            if (readWriteStoragePermissionService == null)
            {
                this.ViewModelProcessMessage = "App cannot determine whether it has permissions " + 
                    "to use camera, storage and photos. Please provide permissions.";
                this.ShowPopUp = true;
                return false;
            }

            if (await readWriteStoragePermissionService.CheckStatusAsync() != PermissionStatus.Granted)
            {
                if (await readWriteStoragePermissionService.RequestAsync() != PermissionStatus.Granted)
                {
                    this.ViewModelProcessMessage = 
                        "App cannot acquire permissions to use camera, storage and photos. Please provide permissions.";
                    this.ShowPopUp = true;

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Clears the popup and camera flag, then takes a photo through MediaPicker and loads it as
        /// the receipt. When no photo is returned, the earlier receipt state is left as it was.
        /// Not-supported, permission and other exceptions each set their own message, show the
        /// popup and leave IsCameraOperating false.
        /// </summary>
        private async Task ExecuteOpenCameraDialogue()
        {
                this.ShowPopUp = false;
                this.IsCameraOperating = false;

                try
                {
                    var photo = await MediaPicker.CapturePhotoAsync();

                    if (photo != null)
                    {
                        // The stream goes to GetBytes, which rewinds it and copies all of it into
                        // a buffer sized from its length.
                        var selectedFileStream = await photo.OpenReadAsync();
                        this.FileName = photo.FileName;
                        byte[] imageFileBuffer = await this.GetBytes(selectedFileStream);
                        // Compression returns null only for an empty file; the previous buffer is
                        // then kept.
                        byte[] compressedImageBuffer = this.ComporessImage(imageFileBuffer);
                        if (compressedImageBuffer != null)
                        {
                            this.selectedFileImageBuffer = compressedImageBuffer;
                        }

                        // Each preview load gets its own stream over the file's bytes, since an
                        // image source reads its stream to the end and disposes it.
                        this.SelectedFileImageSource = ImageSource.FromStream(() => new MemoryStream(imageFileBuffer));

                        this.IsCameraOperating = true;
                    }
                }
                catch (FeatureNotSupportedException ex)
                {
                    this.ViewModelProcessMessage = "Device does not support camera. Message: " + ex.Message;
                    this.ShowPopUp = true;
                    this.IsCameraOperating = false;
                }
                catch (PermissionException ex)
                {
                    this.ViewModelProcessMessage = "App does not have permission to access camera. Message: " + ex.Message;
                    this.ShowPopUp = true;
                    this.IsCameraOperating = false;
                }
                catch (Exception ex)
                {
                    this.ViewModelProcessMessage = "Cannot capture an image using the device camera. Message: " + ex.Message;
                    this.ShowPopUp = true;
                    this.IsCameraOperating = false;
                }
        }

        /// <summary>
        /// Works like the camera command but lets the user pick an existing photo from the library;
        /// failures go through the same three catch branches.
        /// </summary>
        private async Task ExecuteOpenPhotoPickerDialogue()
        {
                try
                {
                    this.ShowPopUp = false;
                    this.IsCameraOperating = false;

                    var photo = await MediaPicker.PickPhotoAsync();

                    if (photo != null)
                    {
                        var selectedFileStream = await photo.OpenReadAsync();
                        this.FileName = photo.FileName;

                        byte[] imageFileBuffer = await this.GetBytes(selectedFileStream);
                        byte[] compressedImageBuffer = this.ComporessImage(imageFileBuffer);
                        if (compressedImageBuffer != null)
                        {
                            this.selectedFileImageBuffer = compressedImageBuffer;
                        }

                        this.SelectedFileImageSource = ImageSource.FromStream(() => new MemoryStream(imageFileBuffer));
                        this.IsCameraOperating = true;
                    }
                }
                catch (FeatureNotSupportedException ex)
                {
                    this.ViewModelProcessMessage = "Device does not support camera. Message: " + ex.Message;
                    this.ShowPopUp = true;
                    this.IsCameraOperating = false;
                }
                catch (PermissionException ex)
                {
                    this.ViewModelProcessMessage = "App does not have permission to access camera. Message: " + ex.Message;
                    this.ShowPopUp = true;
                    this.IsCameraOperating = false;
                }
                catch (Exception ex)
                {
                    this.ViewModelProcessMessage = "Cannot capture an image using the device camera. Message: " + ex.Message;
                    this.ShowPopUp = true;
                    this.IsCameraOperating = false;
                }
        }

        /// <summary>
        /// Lets the user pick a file and accepts only names ending in jpg, png, jpeg or pdf,
        /// compared case-insensitively; any other pick is ignored without a message. Image files go
        /// through compression, while a pdf's bytes are stored as read. Any exception sets a
        /// read-failure message and shows the popup.
        /// </summary>
        private async Task ExecuteOpenFilePicker()
        {
            try
            {
                this.IsCameraOperating = false;
                this.ShowPopUp = false;

                // The picker's options come from FilePickerFileTypeOptions.GetOptions; the name
                // test below applies regardless of them.
                var selectedFile = await FilePicker.PickAsync(FilePickerFileTypeOptions.GetOptions());

                if (selectedFile != null)
                {
                    if (selectedFile.FileName.EndsWith("jpg", StringComparison.OrdinalIgnoreCase) ||
                        selectedFile.FileName.EndsWith("png", StringComparison.OrdinalIgnoreCase) ||
                        selectedFile.FileName.EndsWith("jpeg", StringComparison.OrdinalIgnoreCase) ||
                        selectedFile.FileName.EndsWith("pdf", StringComparison.OrdinalIgnoreCase))
                    {
                        var selectedFileStream = await selectedFile.OpenReadAsync();
                        this.FileName = selectedFile.FileName;
                        byte[] imageFileBuffer = await this.GetBytes(selectedFileStream);
                        if (selectedFile.FileName.EndsWith("jpg", StringComparison.OrdinalIgnoreCase) ||
                        selectedFile.FileName.EndsWith("png", StringComparison.OrdinalIgnoreCase) ||
                        selectedFile.FileName.EndsWith("jpeg", StringComparison.OrdinalIgnoreCase))
                        {
                            byte[] compressedImageBuffer = this.ComporessImage(imageFileBuffer);
                            if (compressedImageBuffer != null)
                            {
                                this.selectedFileImageBuffer = compressedImageBuffer;
                            }
                        }
                        else
                        {
                            // A pdf bypasses compression, so its full bytes become the upload
                            // document.
                            this.selectedFileImageBuffer = imageFileBuffer;
                        }

                        // The preview is built for pdf files too, from the same uncompressed
                        // bytes.
                        this.SelectedFileImageSource = ImageSource.FromStream(() => new MemoryStream(imageFileBuffer));
                    }
                }
            }
            catch (Exception ex)
            {
                this.ViewModelProcessMessage = "Cannot read the file. Message: " + ex.Message;
                this.ShowPopUp = true;
            }
        }

        /// <summary>
        /// Returns null for a null or empty stream, so each caller must tolerate a null buffer.
        /// </summary>
        private async Task<byte[]> GetBytes(Stream stream)
        {
            if (stream == null || stream.Length <= 0)
            {
                return null;
            }

            // Rewinds first because the stream may already have been read; the buffer is sized
            // from Length, so the stream must support Length. A read may return fewer bytes than
            // asked, so the copy reads until the stream ends.
            stream.Position = 0;
            var buffer = new byte[stream.Length];
            await stream.CopyToAsync(new MemoryStream(buffer));
            return buffer;
        }

        /// <summary>
        /// Returns the input unchanged for null or anything up to 500,000 bytes; for example a
        /// 400,000-byte photo is stored as is, while a 2,000,000-byte photo goes to the platform
        /// compression service with the argument 10. A missing service, a null result or a caught
        /// exception all fall back to the original bytes.
        /// </summary>
        private byte[] ComporessImage(byte[] data)
        {
            if (data == null || data.Length <= 5 * 100 * 1000)
            {
                return data;
            }

            IImageCompressionService imageCompressionService = DependencyService.Get<IImageCompressionService>();
            byte[] compressedImageFileBuffer = null;
            if (imageCompressionService != null && data != null)
            {
                try
                {
                    compressedImageFileBuffer = imageCompressionService.Compress(data, 10);
                }
                catch (Exception ex)
                {
                    // A failed compression is reported to App Center and the image is kept as it
                    // was read.
                    Crashes.TrackError(ex);
                }
            }

            return compressedImageFileBuffer ?? data;
        }
    }
}
