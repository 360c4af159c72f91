/*
 * Declares the signed-in user's state, read from the current token, and the secure-storage
 * operations that load, save or clear that token; AuthStatusChanged reports changes in
 * authentication.
 */
using JalbeTra.ApiClient;
using JalbeTra.Services.General;
using System;
using System.Threading.Tasks;

namespace JalbeTra.Contracts.General
{
    public interface IAppUserService
    {
        string Username { get; }
        bool IsAuthenticated { get; }
        string AccessToken { get; }
        string BenefitComponents { get; }
        Task<Token> RetrieveStorageToken();
        Task SaveAuthTokenToSecureStorage(Token token);
        Task RemoveAuthTokenFromSecureStorage(bool checkRememberMeBeforRemoval);

        event EventHandler<AuthStatusChangedEventArgs> AuthStatusChanged;
    }
}
