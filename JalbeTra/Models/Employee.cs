/*
 * Data holder for a signed-in employee's profile and current-year benefit figures. It covers
 * totals claimed, available and pending amounts split into general, HSA and wellness, plus
 * carry-overs, wallet balances and the nested Company. WelcomeViewModel reads FirstName and the
 * available HSA and wellness amounts from it, using zero when those are null.
 */
using System;

namespace JalbeTra.Models
{
    public class Employee
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime? Dob { get; set; }
        public string Gender { get; set; }
        public DateTime? HiringDate { get; set; }
        public int? NumberOfDependents { get; set; }
        public decimal? LastYearLimit { get; set; }
        /// <summary>
        /// Prorated and EmployeeIsVerified are held as text rather than bool.
        /// </summary>
        public string Prorated { get; set; }
        public decimal? TempLimit { get; set; }
        public string Email { get; set; }
        public decimal? LastYearRollOver { get; set; }
        /// <summary>
        /// These three flags and HasMadeAnyOnlineClaim are non-nullable, so they read false when
        /// unset, while HasEmployeeDualBenefits below is nullable.
        /// </summary>
        public bool HasAnyActiveCIProducts { get; set; }
        public bool HasAnyActiveDSIProducts { get; set; }
        public bool HasActivePFA { get; set; }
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
        public decimal? CurrentYearCarryOverAmount { get; set; }
        public decimal? CurrentYearHsaCarryOverAmount { get; set; }
        public decimal? CurrentYearWellnessCarryOverAmount { get; set; }
        public decimal? HsaWalletAmount { get; set; }
        public decimal? WellnessWalletAmount { get; set; }
        public decimal? RspWalletAmount { get; set; }
        public Company Company { get; set; }
        public bool HasMadeAnyOnlineClaim { get; set; }
        public string EmployeeIsVerified { get; set; }
        /// <summary>
        /// Nullable year, so an employee may have no wallet setup year.
        /// </summary>
        public int? EmployeeWalletSetupYear { get; set; }
        //Employee dual component indicator
        public bool? HasEmployeeDualBenefits { get; set; }
        public DateTime? DefaultBenefitEligibilityDate { get; set; }
        public DateTime? EmployeeEligibilityDate { get; set; }
    }
}
