// Stand-in for Xamarin.Forms' Android platform (not usable off Android): Forms.Init sets up the
// platform services that Xamarin.Forms needs, and FormsAppCompatActivity shows the application's
// MainPage. Its renderer stand-in draws nothing: whenever the Shell shows a page, that page is
// created from its ShellContent or route and gets OnAppearing, and the page it leaves gets
// OnDisappearing, as a phone's screen does.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Android.Content.Context activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            IsInitialized = true;
        }

        sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        sealed class AndroidDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// The screen sizes are fixed in this stub, while Xamarin.Forms on Android reads them
            /// from the device's display.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        sealed class NoTicker : Ticker
        {
            /// <summary>
            /// The timer never starts in this stub, so ticker-driven Xamarin.Forms animations do
            /// not advance, unlike on Android.
            /// </summary>
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }

        sealed class AndroidPlatformServices : IPlatformServices
        {
            static Looper Main => Looper.MainLooper;

            public bool IsInvokeRequired => Main != null && !Main.IsCurrentThread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// This stub always reports Light, while Xamarin.Forms on Android reports the device's
            /// light or dark mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action)
            {
                if (Main == null) action(); else Main.Post(action);
            }

            public Ticker CreateTicker() => new NoTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Caption: return 12;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>
            /// This stub ignores the cancellation token, unlike Xamarin.Forms, which passes it to
            /// the request.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri);

            /// <summary>
            /// This stub throws, while Xamarin.Forms on Android returns the app's isolated storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            /// <summary>
            /// This stub only logs the URI, while Xamarin.Forms on Android opens it in another app.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.WriteLine("Opened " + uri);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => BeginInvokeOnMainThread(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
            }

            public void QuitApplication() => Main?.Quit();

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;
        Page shownPage;
        bool started, paused;

        /// <summary>The page on the screen now.</summary>
        public Page ShownPage => shownPage;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            // Every navigation changes the Shell's CurrentState; the page is shown once the
            // navigation has settled.
            if (application.MainPage is Shell shell)
                shell.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(Shell.CurrentState)) Device.BeginInvokeOnMainThread(ShowCurrentPage);
                };
            ShowCurrentPage();
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!started)
            {
                started = true;
                application?.SendStart();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (paused)
            {
                paused = false;
                application?.SendResume();
            }
        }

        protected override void OnPause()
        {
            paused = true;
            application?.SendSleep();
            base.OnPause();
        }

        void ShowCurrentPage()
        {
            var page = CurrentPage(application.MainPage);
            if (page == null || page == shownPage) return;
            shownPage?.SendDisappearing();
            shownPage = page;
            Console.WriteLine($"Shown: {(application.MainPage as Shell)?.CurrentState?.Location} \"{page.Title}\"");
            page.SendAppearing();
        }

        static Page CurrentPage(Page mainPage)
        {
            if (!(mainPage is Shell shell)) return mainPage;
            var section = shell.CurrentItem?.CurrentItem;
            if (section == null) return null;
            if (section.Stack.Count > 1) return section.Stack[section.Stack.Count - 1];
            return section.CurrentItem == null ? null : ((IShellContentController)section.CurrentItem).GetOrCreateContent();
        }
    }
}
