/*
 * Compares the installed app version with server lists fetched per device platform. Each request
 * builds a bearer client from the token held by the shared AppUserService, so no token request is
 * made, and a non-OK status becomes a null result. OpenStore hands off to a platform
 * implementation found through Xamarin.Forms DependencyService.
 */
using JalbeTra.ApiClient;
using JalbeTra.Contracts.General;
using RestSharp;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalbeTra.Services.General
{
    public class AppVersionService : IAppVersionService
    {
        private IAppSettings appSettings;
        private IAppUserService appUserService;

        public AppVersionService(IAppSettings appSettings,IAppUserService appUserService)
        {
            this.appSettings = appSettings;
            this.appUserService = appUserService;
        }
        public Task<string> GetInstalledVersion()
        {
            return Task.FromResult(AppInfo.VersionString);
        }

        public async Task<List<string>> GetSupportedVersions()
        {
            var restCLient = new ApiClientBearerAuth(appUserService.AccessToken, appSettings.CCApiUrl);
            var devicePlatform = DeviceInfo.Platform.ToString();
            // The platform name is appended to the path, e.g. on Android the resource ends in
            // "allsupportedversions/Android".
            var resource = "api/MobileApps/appversion/allsupportedversions/" + devicePlatform;
            var response = await restCLient.ExecuteGet<List<string>>(resource,null);
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return null;
            }
            return response.Data;
        }

        /// <summary>
        /// Not part of IAppVersionService, so only callers holding the concrete type can reach it.
        /// </summary>
        public async Task<string> GetMinSupportedVersion()
        {
            var restCLient = new ApiClientBearerAuth(appUserService.AccessToken, appSettings.CCApiUrl);
            var devicePlatform = DeviceInfo.Platform.ToString();
            var resource = "api/MobileApps/appversion/min/" + devicePlatform;
            // Uses the untyped GET, so the body is read as raw text.
            var response = await restCLient.ExecuteGet(resource, null);
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return null;
            }
            // The body is a JSON string literal, so all double quotes are stripped, e.g. "\"x.y\""
            // becomes x.y.
            return response.Content.Replace("\"","");
        }

        public async Task<bool> IsUsingtheLastestVersion()
        {
            string appVersion = AppInfo.VersionString;
            var supportedVersions = await GetSupportedVersions();
            // Exact, case-sensitive string match against the installed version; when the list
            // request fails, GetSupportedVersions returns null and this call throws
            // NullReferenceException.
            return supportedVersions.Contains(appVersion);
        }

        public async Task OpenStore()
        {
            // Looked up on each call, so the platform project must have registered an
            // IOpenStoreService.
            var openStoreService = DependencyService.Get<IOpenStoreService>();
            await openStoreService.OpenStore();

        }
       
    }
}
