/*
 * Data holder that pairs an employee's name with one claim's id, code, status, posting date and
 * invoice. SubTotal is held as text, not a number.
 */
using System;

namespace JalbeTra.Models
{
    public class ClaimEmployee
    {
        public string EmployeeFirstName { get; set; }
        public string EmployeeLastName { get; set; }
        public int? ClaimId { get; set; }
        public int? ClaimCode { get; set; }
        public string ClaimStatus { get; set; }
        public DateTime? PostingDate { get; set; }
        public string SubTotal { get; set; }
        public int? InvoiceId { get; set; }
        public string InvoiceNumber { get; set; }
    }
}
