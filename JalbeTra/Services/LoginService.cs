/*
 * Signs the user in by getting a token with their credentials and saving it to secure storage. It
 * also changes the password and signs the user out by removing the saved token. Errors are sent to
 * App Center Crashes and usually turned into a false result.
 */
using JalbeTra.ApiClient;
using JalbeTra.Contracts.General;
using JalbeTra.Models;
using Microsoft.AppCenter.Crashes;
using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace JalbeTra.Services
{
    public class LoginService : ILoginService
    {
        private IAppSettings appSettings;
        private IAppUserService appUserService;

        private const string AUTH_TOKEN_KEY = "auth_token";

        public LoginService(IAppSettings appSettings, IAppUserService appUserService)
        {
            this.appSettings = appSettings;
            this.appUserService = appUserService;
        }

        public async Task<bool> Login(string username, string password, bool remmberMe)
        {
            try
            {
                // Returns early when a token already exists, so the credentials and remember-me
                // flag passed in are ignored.
                if (appUserService.IsAuthenticated)
                    return true;

                var apiClientBearerAuth = new ApiClientBearerAuth(password, username, appSettings.CCApiUrl);
                var authToken = await apiClientBearerAuth.GetAuthToken();

                // A null token or a blank access token counts as failed credentials.
                if (authToken == null || string.IsNullOrWhiteSpace(authToken.AccessToken))
                    return false;

                //save the remember me choice
                authToken.RememberMe = remmberMe;

                // The remember-me choice is saved with the token, so it must be set before this
                // call.
                await appUserService.SaveAuthTokenToSecureStorage(authToken);

                return true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);

                // Clears any partly saved token, so a failed login never leaves the user looking
                // authenticated.
                await appUserService.RemoveAuthTokenFromSecureStorage(false);

                // This one server message is rethrown so the caller can show it. Every other error
                // becomes false.
                if (ex.Message.Contains("You should use only credentials for the employee account to login"))
                    throw;

                return false;
            }
        }

        public async Task<bool> UpdatePassword(UpdatePassword updatePassword)
        {
            // Thrown before the try block, so it reaches the caller and is not sent to Crashes.
            if (!appUserService.IsAuthenticated)
                throw new AccessViolationException("User is not authenticated");

            try
            {
                var apiClientBearerAuth = new ApiClientBearerAuth(appUserService.AccessToken, appSettings.CCApiUrl);

                var response = await apiClientBearerAuth.ExcecutePost($"api/Account/ChangePassword", updatePassword);

                // Any non-200 status, including other success codes, is reported as failure.
                if (response.StatusCode != HttpStatusCode.OK)
                    return false;

                return true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return false;
            }
        }

        public async Task<bool> Logout()
        {
            try
            {
                // Logging out only removes the stored token; no request is made to the server.
                await appUserService.RemoveAuthTokenFromSecureStorage(false);

                return true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return false;
            }
        }
    }
}
