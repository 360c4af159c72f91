/*
 * Declares the data operations for the logged-in employee: profile, pages of online claims
 * filtered by optional date range and plan component, their documents, claim counts, eligible
 * expenses grouped per plan component, and submitting a claim with attached files, which returns a
 * ClaimLimit.
 */
using JalbeTra.Contracts.Enums;
using JalbeTra.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalbeTra.Contracts.Data
{
    public interface IEmployeeService
    {
        Task<Employee> GetLoggedInEmployee();
        Task<EmployeeClaimsQueue> GetLoggedInEmployeeOnlineClaims(int skip, int take, System.DateTime? from, System.DateTime? to,
                                        CalriRenPlanComponent planType);
        Task<List<ClaimQueueDocument>> GetEmployeeClaimQueueDocumentsByClaimQueueId(int claimQueueId);
        Task<ClaimQueueDocument> GetEmployeeClaimQueueDocumentByDocumentId(int documentId);

        Task<int?> GetLoggedInEmployeeOnlineClaimsCount(CalriRenPlanComponent planType);
        Task<List<KeyValuePair<CalriRenPlanComponent, List<ClaimExpense>>>> GetEligibleExpensesForLoggedInEmployee();

        Task<ClaimLimit> PutEmployeeClaimsQueue(Dictionary<string, byte[]> files, EmployeeClaimsQueue employeeClaimsQueue);
    }
}
