/*
 * Builds picker options that limit selection to images and PDF files. iOS takes uniform type
 * identifiers and Android takes MIME types, so each platform gets its own list; other platforms
 * have no entry in the dictionary. A new options object is created on each call, so a caller can
 * change it without affecting other callers.
 */
using System.Collections.Generic;
using Xamarin.Essentials;

namespace JalbeTra.Contracts.General
{
   public class FilePickerFileTypeOptions
    {
        public static PickOptions GetOptions()
        {
            FilePickerFileType customFileType;
            var customFileTypes = new Dictionary<DevicePlatform, IEnumerable<string>>();
            customFileTypes.Add(DevicePlatform.iOS, new string[] { "public.image", "com.adobe.pdf" });
            customFileTypes.Add(DevicePlatform.Android, new string[] { "image/png", "image/jpeg", "image/jpg", "application/pdf" });
            customFileType = new FilePickerFileType(customFileTypes);
            var options = new PickOptions
            {
                PickerTitle = "Please select an image or pdf",
                FileTypes = customFileType,
            };
            return options;
        }
    }
}
