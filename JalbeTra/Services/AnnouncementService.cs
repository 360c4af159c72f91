/*
 * Supplies employee-app announcements from one entry built in memory on each call, without
 * contacting any server.
 */
using JalbeTra.ApiClient;
using JalbeTra.Contracts.Data;
using JalbeTra.Contracts.General;
using JalbeTra.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalbeTra.Services
{
    public class AnnouncementService : IAnnouncementService
    {
        /// <summary>
        /// The list is built locally on each call and no request is made, so the returned task
        /// completes synchronously.
        /// </summary>
        public async Task<List<Announcement>> GetEmployeeAppAnnouncements()
        {
            // A fresh list is built on every call, so a caller that changes it does not affect
            // later results.
            var announcements = new List<Announcement>
            {
                new Announcement()
                {
                    // The description's years come from the device clock at call time: the
                    // previous year for claims and the current year for the new limit.
                    AnnouncementId = 1,
                    AgentId = null,
                    CompanyId = null,
                    EmployeeId = null,
                    EntityType = "Employee",
                    Description = $"We are working hard to process {DateTime.Now.Year - 1} claims. Your " +
                    $"new limit for {DateTime.Now.Year} will be available on Monday, Jan 15th, {DateTime.Now.Year}."
                }
            };

            return announcements;
        }
    }
}
