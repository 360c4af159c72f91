/*
 * An async contract for signing in with a remember-me flag, changing the password and signing out.
 */
using JalbeTra.Models;
using System.Threading.Tasks;

namespace JalbeTra.Services
{
    public interface ILoginService
    {
        Task<bool> Login(string username, string password, bool remmberMe);
        Task<bool> UpdatePassword(UpdatePassword updatePassword);
        Task<bool> Logout();
    }
}
