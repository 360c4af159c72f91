/*
 * Declares the platform-specific action that opens the store.
 */
using System.Threading.Tasks;

namespace JalbeTra.Contracts.General
{
   public interface IOpenStoreService
    {
        Task OpenStore();
    }
}
