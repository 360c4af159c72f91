/*
 * Form model for a claim submission. It holds the employee and company names, plan type, a list of
 * ClaimDetails lines and a terms-acceptance flag, plus current-year limit, claimed, available,
 * pending and wallet amounts for display next to the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalbeTra.Models
{
    public class EmployeeClaimsQueue
    {
        [Display(Name = "First Name")]
        public string EmployeeFirstName { get; set; }

        [Display(Name = "Last Name")]
        public string EmployeeLastName { get; set; }

        [Display(Name = "Company's Legal Name")]
        public string CompanyLegalName { get; set; }

        [Display(Name = "Type of Claim")]
        public string PlanType { get; set; }

        /// <summary>
        /// Not marked Required, so the list may be null or empty; each ClaimDetails entry carries
        /// its own validation attributes.
        /// </summary>
        public List<ClaimDetails> ClaimDetails { get; set; }

        [Display(Name = "I agree with terms and conditions")]
        [Required]
        public bool TermsAccepted { get; set; }
        /// <summary>
        /// These amounts mirror the same-named current-year properties on Employee, and all of them
        /// are nullable.
        /// </summary>
        public decimal? CurrentYearTotalClaimsAmount { get; set; }
        public decimal? CurrentYearTotalHsaClaimsAmount { get; set; }
        public decimal? CurrentYearTotalWellnessClaimsAmount { get; set; }
        public decimal? CurrentYearTotalAvailableAmount { get; set; }
        public decimal? CurrentYearTotalHsaAvailableAmount { get; set; }
        public decimal? CurrentYearTotalWellnessAvailableAmount { get; set; }
        public decimal? CurrentYearPendingAmount { get; set; }
        public decimal? CurrentYearHsaPendingAmount { get; set; }
        public decimal? CurrentYearWellnessPendingAmount { get; set; }
        public decimal? CurrentYearLimit { get; set; }
        public decimal? HsaWalletAmount { get; set; }
        public decimal? WellnessWalletAmount { get; set; }
        public decimal? RspWalletAmount { get; set; }
        public decimal? DependantId { get; set; }
    }
}
