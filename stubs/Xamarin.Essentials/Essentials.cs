// Stand-in for Xamarin.Essentials (the device): the members the app calls, behaving as an Android
// phone does. DeviceUser plays the person holding the phone; nothing in the app uses it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Xamarin.Essentials
{
    /// <summary>The person holding the phone: network on or off, the file the next picker returns, permission answers.</summary>
    public static class DeviceUser
    {
        static bool online = true;

        /// <summary>The device's data folder, where secure storage keeps its values.</summary>
        public static string DataFolder { get; set; } = Environment.GetEnvironmentVariable("DEVICE_DATA_FOLDER")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JalbeTra.Device");

        /// <summary>The file the next picker or camera returns; null means the person cancels.</summary>
        public static string ChosenFile { get; set; }

        public static bool GrantsPermissions { get; set; } = true;

        /// <summary>The address the device opened last.</summary>
        public static string LastOpened { get; internal set; }

        public static bool Online
        {
            get => online;
            set
            {
                if (online == value) return;
                online = value;
                Connectivity.RaiseChanged();
            }
        }

        internal static FileResult TakeChosenFile()
        {
            var path = ChosenFile;
            ChosenFile = null;
            return path == null ? null : new FileResult(path);
        }
    }

    public static class SecureStorage
    {
        static string PathOf(string key) => Path.Combine(DeviceUser.DataFolder, "secure_storage", key);

        /// <summary>
        /// Values are stored as plain text files under DataFolder, unlike Xamarin.Essentials, which
        /// encrypts them with the Android keystore.
        /// </summary>
        public static Task<string> GetAsync(string key) => Task.FromResult(File.Exists(PathOf(key)) ? File.ReadAllText(PathOf(key)) : null);

        public static Task SetAsync(string key, string value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PathOf(key)));
            File.WriteAllText(PathOf(key), value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            if (!File.Exists(PathOf(key))) return false;
            File.Delete(PathOf(key));
            return true;
        }
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) { NetworkAccess = access; }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => DeviceUser.Online ? NetworkAccess.Internet : NetworkAccess.None;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        internal static void RaiseChanged() => ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess));
    }

    public static class AppInfo
    {
        static readonly XNamespace Android = "http://schemas.android.com/apk/res/android";

        /// <summary>The installed version: android:versionName of the app's AndroidManifest.xml.</summary>
        public static string VersionString => (string)XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root.Attribute(Android + "versionName");
    }

    public struct DevicePlatform
    {
        readonly string name;

        DevicePlatform(string name) { this.name = name; }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public override string ToString() => name;
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public static class Browser
    {
        /// <summary>
        /// Goes through Launcher here, unlike Xamarin.Essentials, which opens the page in a
        /// browser.
        /// </summary>
        public static Task OpenAsync(string uri) => Launcher.OpenAsync(uri);
    }

    public static class Launcher
    {
        /// <summary>
        /// Only records and prints the address and opens nothing, unlike Xamarin.Essentials, which
        /// hands the address to another app.
        /// </summary>
        public static Task OpenAsync(string uri)
        {
            DeviceUser.LastOpened = uri;
            Console.WriteLine("Opened " + uri);
            return Task.CompletedTask;
        }
    }

    public class FileResult
    {
        readonly string fullPath;

        public FileResult(string fullPath) { this.fullPath = fullPath; }

        public string FileName => Path.GetFileName(fullPath);

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(new MemoryStream(File.ReadAllBytes(fullPath)));
    }

    public class FilePickerFileType
    {
        public FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes) { FileTypes = fileTypes; }

        internal IDictionary<DevicePlatform, IEnumerable<string>> FileTypes { get; }
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
        public FilePickerFileType FileTypes { get; set; }
    }

    public static class FilePicker
    {
        /// <summary>
        /// The options are ignored, so any file is returned, unlike Xamarin.Essentials, which lets
        /// the person choose only files of the given types.
        /// </summary>
        public static Task<FileResult> PickAsync(PickOptions options = null) => Task.FromResult(DeviceUser.TakeChosenFile());
    }

    public static class MediaPicker
    {
        public static Task<FileResult> PickPhotoAsync() => Task.FromResult(DeviceUser.TakeChosenFile());

        /// <summary>
        /// Returns the chosen file without a camera, unlike Xamarin.Essentials, which opens the
        /// camera app.
        /// </summary>
        public static Task<FileResult> CapturePhotoAsync() => Task.FromResult(DeviceUser.TakeChosenFile());
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message) { }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public static class Permissions
    {
        static readonly HashSet<string> granted = new HashSet<string>();

        public abstract class BasePlatformPermission
        {
            public virtual (string androidPermission, bool isRuntime)[] RequiredPermissions => new (string, bool)[0];

            public virtual Task<PermissionStatus> CheckStatusAsync()
            {
                lock (granted)
                    return Task.FromResult(RequiredPermissions.All(p => granted.Contains(p.androidPermission)) ? PermissionStatus.Granted : PermissionStatus.Denied);
            }

            public virtual Task<PermissionStatus> RequestAsync()
            {
                if (DeviceUser.GrantsPermissions)
                    lock (granted)
                        granted.UnionWith(RequiredPermissions.Select(p => p.androidPermission));
                return CheckStatusAsync();
            }
        }
    }

    public static class Platform
    {
        /// <summary>
        /// Both are empty here; in Xamarin.Essentials, Init keeps the activity and follows its
        /// lifecycle, and OnRequestPermissionsResult completes pending permission requests.
        /// </summary>
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) { }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Runtime.Permission[] grantResults) { }
    }
}
