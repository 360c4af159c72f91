/*
 * Keeps the signed-in user's name, access token and benefit components in memory and persists the
 * token as JSON in Xamarin.Essentials SecureStorage under one key. Every path that changes state
 * goes through UpdateAppUserValues, which copies values from a token or clears them for null, then
 * raises AuthStatusChanged. RetrieveStorageToken restores state from a still-valid stored token,
 * SaveAuthTokenToSecureStorage stores a new one, and RemoveAuthTokenFromSecureStorage deletes it
 * unless asked to keep a RememberMe token. It is registered as a single instance, so all consumers
 * share this state.
 */
using JalbeTra.ApiClient;
using JalbeTra.Contracts.General;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace JalbeTra.Services.General
{
    public class AppUserService : IAppUserService
    {
        private string username;
        public string Username => username;

        /// <summary>
        /// One storage key only, so saving overwrites any previous token.
        /// </summary>
        private const string AUTH_TOKEN_KEY = "auth_token";

        private string accessToken;
        public string AccessToken => accessToken;

        private string benefitComponents;
        public string BenefitComponents => benefitComponents;

        private bool isAuthenticated;
        public bool IsAuthenticated => isAuthenticated;

        public event EventHandler<AuthStatusChangedEventArgs> AuthStatusChanged;

        public AppUserService()
        {
            // Gives the event a no-op handler so UpdateAppUserValues can invoke it without a null
            // check, even before anyone subscribes.
            AuthStatusChanged = PrivateAuthStatusChanged;
        }

        private void PrivateAuthStatusChanged(object sender, AuthStatusChangedEventArgs args)
        {
        }

        /// <summary>
        /// Returns null and leaves current state untouched when nothing is stored, the JSON yields
        /// no token, Expires cannot be parsed, or the expiry is at or before now; any exception
        /// also yields null.
        /// </summary>
        public async Task<Token> RetrieveStorageToken()
        {
            try
            {
                var storedToken = await SecureStorage.GetAsync(AUTH_TOKEN_KEY);
                if (string.IsNullOrEmpty(storedToken))
                {
                    return null;
                }

                var retrievedToken = JsonConvert.DeserializeObject<Token>(storedToken);
                if (retrievedToken == null)
                {
                    return null;
                }

                var isValidToken = DateTime.TryParse(retrievedToken.Expires, out DateTime expires);

                // Uses <=, so a token expiring at this exact moment counts as expired; when
                // parsing failed, expires is DateTime.MinValue, but isValidToken rejects it
                // anyway.
                var isTokenExpired = expires.ToLocalTime() <= DateTime.Now;

                if (!isValidToken || isTokenExpired)
                {
                    return null;
                }

                UpdateAppUserValues(retrievedToken);

                return retrievedToken;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void UpdateAppUserValues(Token newToken)
        {
            if (newToken == null)
            {
                username = string.Empty;
                accessToken = string.Empty;
                isAuthenticated = false;
                benefitComponents = string.Empty;
            }
            else
            {
                username = newToken.UsernName;
                accessToken = newToken.AccessToken;
                isAuthenticated = true;
                benefitComponents = newToken.Components;
            }

            // Raised on every update, even when the new state equals the old one.
            AuthStatusChanged(this,new AuthStatusChangedEventArgs(IsAuthenticated));
         
        }
        public async Task SaveAuthTokenToSecureStorage(Token token)
        {
            try
            {
                // Serializes the whole token, RememberMe included, so the flag is still available
                // when the app next starts.
                var serializableToken = JsonConvert.SerializeObject(token);
                await SecureStorage.SetAsync(AUTH_TOKEN_KEY, serializableToken);
                UpdateAppUserValues(token);
            }
            catch (Exception)
            {
                // A storage or serialization failure clears the in-memory user and raises the
                // event with false, so a failed save leaves the user signed out in memory.
                UpdateAppUserValues(null);
            } 
        }


        /// <summary>
        /// With the flag false the token is removed. With it true, a stored token whose RememberMe
        /// is set is kept and state is left unchanged, while a missing or blank stored value still
        /// leads to removal.
        /// </summary>
        public async Task RemoveAuthTokenFromSecureStorage(bool checkRememberMeBeforeRemoval)
        {
            var canRemoveToken = true;
            try
            {
                //when app starts
                //we do not want to remove the token when RememberMe is true
                if (checkRememberMeBeforeRemoval)
                {
                    string storedToken = await SecureStorage.GetAsync(AUTH_TOKEN_KEY);
                    if (!string.IsNullOrWhiteSpace(storedToken))
                    {
                        Token deserializedToken = JsonConvert.DeserializeObject<Token>(storedToken);
                        canRemoveToken = !deserializedToken.RememberMe;
                    }
                }
            }
            catch (Exception ex)
            {
                // Read or parse failures are logged to App Center, and removal goes ahead because
                // canRemoveToken is still true; e.g. stored text "null" deserializes to null, and
                // reading RememberMe then throws here.
                Crashes.TrackError(ex);
            }

            if (canRemoveToken)
            {
                // Removes the stored token, then clears in-memory state and raises
                // AuthStatusChanged with false.
                SecureStorage.Remove(AUTH_TOKEN_KEY);
                UpdateAppUserValues(null);
            }
        }

    }
}
