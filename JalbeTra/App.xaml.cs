/*
 * Bootstraps the Xamarin.Forms app: it registers Shell routes and container dependencies, builds
 * the shell, then picks the first page on start from the stored token. With no token, the user
 * goes to login. If the app version is outdated, the flyout is disabled and the version page is
 * shown. A token without RememberMe is removed before login, while a remembered token goes to
 * Welcome. A failed version check is only logged so startup continues; any other failure is logged
 * and falls back to login.
 */
using System;
using JalbeTra.Bootstrap;
using JalbeTra.Contracts.General;
using JalbeTra.Services;
using JalbeTra.Views;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace JalbeTra
{
	public partial class App : Application
	{
        private IAppUserService appUserService;
        private IAppVersionService appVersionService;
		public App()
		{
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
            InitializeComponent();
            // InitializeApp must run before the Resolve calls below, because it registers the
            // container dependencies they depend on.
            InitializeApp();
            MainPage = AppContainer.Resolve<AppShell>();
            appUserService = AppContainer.Resolve<IAppUserService>();
            appVersionService = AppContainer.Resolve<IAppVersionService>();
        }

        private void InitializeApp()
        {
            // Registered routes let Shell navigate to these pages by name; OnStart uses the
            // "Welcome" route.
            Routing.RegisterRoute("ItemDetailPage", typeof(ItemDetailPage));
            Routing.RegisterRoute("NewItemPage", typeof(NewItemPage));
            Routing.RegisterRoute("ClaimDocumentsPage", typeof(ClaimDocumentsPage));
            Routing.RegisterRoute("ClaimSubmissionSuccessPage", typeof(ClaimSubmissionSuccessPage));
            Routing.RegisterRoute("Welcome", typeof(WelcomePage));
            DependencyService.Register<MockDataStore>();

            AppContainer.RegisterDependencies();
        }

        protected override async void OnStart()
        {
           AppCenter.Start("ios=YOUR-IOS-APP-SECRET;" +
                  "android=YOUR-ANDROID-APP-SECRET",
                  typeof(Analytics), typeof(Crashes));
            // If the service could not be resolved, no navigation happens and the shell's default
            // page stays shown.
            if (appUserService != null)
            {
                try
                {
                    var token = await appUserService.RetrieveStorageToken();
                    if(token == null)
                    {
                        await Shell.Current.GoToAsync("//LoginPage");
                        return;
                    }
                    try
                    {
                        // The version is checked only once a token exists, so users without one
                        // reach login without this check.
                        if (!await appVersionService.IsUsingtheLastestVersion())
                        {
                            Shell.Current.FlyoutBehavior = FlyoutBehavior.Disabled;                            
                            await Shell.Current.GoToAsync("//AppVersionPage");
                            return;
                        }                        
                    }
                    catch(Exception exCheckExistingAppVersion)
                    {
                        Crashes.TrackError(exCheckExistingAppVersion);
                    }
                    if (token != null && !token.RememberMe)
                    {
                        // A session not marked RememberMe is not kept: its stored token is removed
                        // before returning to login.
                        await appUserService.RemoveAuthTokenFromSecureStorage(true);
                        await Shell.Current.GoToAsync("//LoginPage");
                        return;
                    }
                    if (token != null && token.RememberMe)
                    {
                        await Shell.Current.GoToAsync("//Welcome");
                    }
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                    await Shell.Current.GoToAsync("//LoginPage");
                }
            }
        }

		protected override void OnSleep()
		{
		}

		protected override void OnResume()
		{
		}
	}
}
