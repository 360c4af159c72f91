/*
 * Declares checking and requesting the external storage read/write permission, each returning a
 * Xamarin.Essentials PermissionStatus.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace JalbeTra.Contracts.General
{
    public interface IReadWriteExtStoragePermissionService
    {
        Task<PermissionStatus> CheckStatusAsync();
        Task<PermissionStatus> RequestAsync();
    }

}
