/*
 * One claim line: its amount, patient, date, expense type and uploaded document bytes with their
 * file name, plus claim and queue ids. Data-annotation attributes mark Amount, PatientName and
 * Document as required for validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

using JalbeTra.Contracts.Enums;

namespace JalbeTra.Models
{
    public class ClaimDetails
    {
        [Required]
        [DataType(DataType.Currency)]
        public decimal? Amount { get; set; }

        [Display(Name = "Patient Name")]
        [Required]
        public string PatientName { get; set; }
        public DateTime? Date { get; set; }

        [Display(Name = "Expense Type")]
        public string ExpenseType { get; set; }

        [Required(ErrorMessage = "The document is required")]
        [DataType(DataType.Upload)]
        public byte[] Document { get; set; }

        public string FileName { get; set; }

        public int? ClaimId { get; set; }

        public int? EmployeeClaimQueueId { get; set; }

        /// <summary>
        /// Nullable, so a line can exist with no status assigned yet.
        /// </summary>
        public Status? Status { get; set; }
    }
}
