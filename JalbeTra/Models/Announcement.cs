/*
 * Plain data holder for an announcement, with an entity type, a description and nullable ids for
 * the company, employee and agent it relates to.
 */
namespace JalbeTra.Models
{
    public class Announcement
    {
        public int? AnnouncementId { get; set; }
        public string EntityType { get; set; }
        public int? CompanyId { get; set; }
        public int? EmployeeId { get; set; }
        public int? AgentId { get; set; }
        public string Description { get; set; }
    }
}
