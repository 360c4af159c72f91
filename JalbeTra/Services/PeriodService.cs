/*
 * Fetches the current period from the API, using a bearer-auth client built from the current
 * access token and the configured base URL.
 */
using JalbeTra.ApiClient;
using JalbeTra.Contracts.Data;
using JalbeTra.Contracts.General;
using JalbeTra.Models;
using RestSharp;
using System;
using System.Net;
using System.Threading.Tasks;

namespace JalbeTra.Services
{
    public class PeriodService : IPeriodService
    {
        private IAppSettings appSettings;
        private IAppUserService appUserService;

        public PeriodService(IAppSettings appSettings, IAppUserService appUserService)
        {
            this.appSettings = appSettings;
            this.appUserService = appUserService;
        }

        public async Task<Period> GetCurrentPeriod()
        {
            var apiClientBearerAuth = new ApiClientBearerAuth(appUserService.AccessToken, appSettings.CCApiUrl);
            var url = $"api/Periods/CurrentPeriod";

            var response = await apiClientBearerAuth.ExecuteGet<Period>(url);

            // Any status other than 200 OK gives null, so callers must handle a missing period.
            if (response.StatusCode != HttpStatusCode.OK)
                return null;

            return response.Data;
        }
    }
}
