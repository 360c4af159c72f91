/*
 * Declares how announcements for the employee app are fetched as a list.
 */
using JalbeTra.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalbeTra.Contracts.Data
{
    public interface IAnnouncementService
    {
        Task<List<Announcement>> GetEmployeeAppAnnouncements();
    }
}
