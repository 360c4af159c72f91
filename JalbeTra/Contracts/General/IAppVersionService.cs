/*
 * Declares checks of the installed app version against the versions the server supports, plus
 * opening the store.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalbeTra.Contracts.General
{
    public interface IAppVersionService
    {
        Task<bool> IsUsingtheLastestVersion();
        Task<List<string>> GetSupportedVersions();
        Task<string> GetInstalledVersion();
        Task OpenStore();
    }
}
