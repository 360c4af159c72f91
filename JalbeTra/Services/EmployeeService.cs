/*
 * Reads the logged-in employee's data, claim queues and claim documents from the API, and submits
 * claims. Each call builds a new bearer-auth client from appUserService's current access token and
 * the configured base URL, so whatever token is current at call time is used. Any status other
 * than 200 OK, including other success codes, is turned into null rather than an exception.
 * Callers must therefore treat null as "request did not succeed".
 */
using JalbeTra.ApiClient;
using JalbeTra.Contracts.Data;
using JalbeTra.Contracts.Enums;
using JalbeTra.Contracts.General;
using JalbeTra.Models;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace JalbeTra.Services
{
    public class EmployeeService : IEmployeeService
    {
        private IAppSettings appSettings;
        private IAppUserService appUserService;

        public EmployeeService(IAppSettings appSettings, IAppUserService appUserService)
        {
            this.appSettings = appSettings;
            this.appUserService = appUserService;
        }

        public async Task<List<ClaimQueueDocument>> GetEmployeeClaimQueueDocumentsByClaimQueueId(int claimQueueId)
        {
            // Built per call instead of stored, so the client never holds on to an outdated token.
            var apiClientBearerAuth = new ApiClientBearerAuth(appUserService.AccessToken, appSettings.CCApiUrl);

            var url = $"api/EmployeeClaimsQueues/{claimQueueId}/QueueDocuments";

            var response = await apiClientBearerAuth.ExecuteGet<List<ClaimQueueDocument>>(url);

            // A 200 with an empty body still reaches the return below, whatever Data then holds.
            if (response.StatusCode != HttpStatusCode.OK)
                return null;

            return response.Data;
        }

        public async Task<ClaimQueueDocument> GetEmployeeClaimQueueDocumentByDocumentId(int documentId)
        {
            var apiClientBearerAuth = new ApiClientBearerAuth(appUserService.AccessToken, appSettings.CCApiUrl);

            var url = $"api/EmployeeClaimsQueues/QueueDocument/{documentId}";

            var response = await apiClientBearerAuth.ExecuteGet<ClaimQueueDocument>(url);

            if (response.StatusCode != HttpStatusCode.OK)
                return null;

            return response.Data;
        }

        public async Task<Employee> GetLoggedInEmployee()
        {
            var apiClientBearerAuth = new ApiClientBearerAuth(appUserService.AccessToken, appSettings.CCApiUrl);

            // The endpoint carries no id; the server identifies the employee from the bearer
            // token.
            var response = await apiClientBearerAuth.ExecuteGet<Employee>($"api/employees");

            if (response.StatusCode != HttpStatusCode.OK)
                return null;

            return response.Data;
        }

        public async Task<EmployeeClaimsQueue> GetLoggedInEmployeeOnlineClaims(int skip, int take,
            DateTime? from, DateTime? to, CalriRenPlanComponent planType)
        {
            var apiClientBearerAuth = new ApiClientBearerAuth(appUserService.AccessToken, appSettings.CCApiUrl);
            // The enum is interpolated by its name. For example, skip 20 and take 10 give
            // ".../{planType}/Employee/20/10", which is the third page of ten.
            var url = $"api/EmployeeClaimsQueues/{planType}/Employee/{skip}/{take}";
            // Dates go in the sortable ISO form, whatever the phone's culture; a null date is sent
            // empty.
            url = $"{url}?from={from?.ToString("s")}&to={to?.ToString("s")}";


            var response = await apiClientBearerAuth.ExecuteGet<EmployeeClaimsQueue>(url);

            if (response.StatusCode != HttpStatusCode.OK)
                return null;

            return response.Data;
        }

        /// <summary>
        /// Returns int? so that null (request failed) stays distinct from a real count of 0.
        /// </summary>
        public async Task<int?> GetLoggedInEmployeeOnlineClaimsCount(CalriRenPlanComponent planType )
        {
            var apiClientBearerAuth = new ApiClientBearerAuth(appUserService.AccessToken, appSettings.CCApiUrl);

            var response = await apiClientBearerAuth.ExecuteGet<int>($"api/EmployeeClaimsQueues/{planType}/Employee/count");

            if (response.StatusCode != HttpStatusCode.OK)
                return null;

            return response.Data;
        }

        public async Task<List<KeyValuePair<CalriRenPlanComponent, List<ClaimExpense>>>> GetEligibleExpensesForLoggedInEmployee()
        {
            var apiClientBearerAuth = new ApiClientBearerAuth(appUserService.AccessToken, appSettings.CCApiUrl);

            // Results come back grouped per plan component, each with its list of eligible
            // expenses.
            var response = await apiClientBearerAuth.ExecuteGet<List<KeyValuePair<CalriRenPlanComponent, List<ClaimExpense>>>>($"api/employees/EligibleExpenses");

            if (response.StatusCode != HttpStatusCode.OK)
                return null;

            return response.Data;
        }

        public async Task<ClaimLimit> PutEmployeeClaimsQueue(Dictionary<string, byte[]> files, EmployeeClaimsQueue employeeClaimsQueue)
        {
            var api = new ApiClientBearerAuth(appUserService.AccessToken, appSettings.CCApiUrl);

            // Sends the claim together with its files, keyed by name.
            var response = await api.ExcecutePut($"api/EmployeeClaimsQueues", files, employeeClaimsQueue);

            if (response.StatusCode != HttpStatusCode.OK)
                return null;

            // Reads the raw response body into a ClaimLimit rather than using a typed response.
            return JsonConvert.DeserializeObject<ClaimLimit>(response.Content);
        }
    }
}
