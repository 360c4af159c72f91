/*
 * Declares the lookup of the current Period.
 */
using JalbeTra.Models;
using System.Threading.Tasks;

namespace JalbeTra.Contracts.Data
{
    public interface IPeriodService
    {
        Task<Period> GetCurrentPeriod();
    }
}
