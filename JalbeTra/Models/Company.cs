/*
 * Company details with nullable flags for the benefit components it offers; CompanyId and ClassId
 * are held as strings.
 */
namespace JalbeTra.Models
{
    public class Company
    {
        public string Name { get; set; }
        public string CompanyId { get; set; }
        public string ClassId { get; set; }
        public bool? HasPFA { get; set; }
        public bool? HasWellnessComponent { get; set; }
        public bool? HasPhspComponent { get; set; }

        public string BusinessType { get; set; }
    }
}
