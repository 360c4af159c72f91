/*
 * Data holder for an employee's claim limits across two plan years. For last year and for the
 * current year it carries the limit, carry-overs, totals claimed, available amounts and, for the
 * current year, pending amounts. These are split into general, HSA, wellness and RSP figures where
 * present, alongside wallet and adjustment amounts for each component.
 */
namespace JalbeTra.Models
{
    public class ClaimLimit
    {

        /// <summary>
        /// LastYear and CurrentYear are non-nullable ints, so they read 0 when unset, unlike every
        /// amount field, which is nullable.
        /// </summary>
        public int LastYear { get; set; }
        public decimal? LastYeraLimit { get; set; }
        public decimal? LastYearCarryOver { get; set; }
        public decimal? LastYearHsaCarryOver { get; set; }
        public decimal? LastYearWellnessCarryOver { get; set; }
        public decimal? LastYearRspCarryOver { get; set; }
        public decimal? LastYearTotalClaimsAmount { get; set; }
        public decimal? LastYearTotalHsaClaimsAmount { get; set; }
        public decimal? LastYearTotalWellnessClaimsAmount { get; set; }
        public decimal? LastYearTotalAvailableAmount { get; set; }
        public decimal? LastYearTotalAvailableHsaAmount { get; set; }
        public decimal? LastYearTotalAvailableWellnessAmount { get; set; }
        public decimal? LastYearTotalAvailableRspAmount { get; set; }
        /// <summary>
        /// Current-year fields follow the last-year ones and add an annual limit and pending
        /// amounts; RSP appears here only as a carry-over.
        /// </summary>
        public int CurrentYear { get; set; }
        public decimal? CurrentYearLimit { get; set; }
        public decimal? CurrentYearAnnualLimit { get; set; }
        public decimal? CurrentYearCarryOver { get; set; }
        public decimal? CurrentYearHsaCarryOver { get; set; }
        public decimal? CurrentYearWellnessCarryOver { get; set; }
        public decimal? CurrentYearRspCarryOver { get; set; }
        public decimal? CurrentYearTotalClaimsAmount { get; set; }
        public decimal? CurrentYearTotalHsaClaimsAmount { get; set; }
        public decimal? CurrentYearTotalWellnessClaimsAmount { get; set; }
        public decimal? CurrentYearTotalAvailableAmount { get; set; }
        public decimal? CurrentYearTotalHsaAvailableAmount { get; set; }
        public decimal? CurrentYearTotalWellnessAvailableAmount { get; set; }
        public decimal? CurrentYearPendingAmount { get; set; }
        public decimal? CurrentYearHsaPendingAmount { get; set; }
        public decimal? CurrentYearWellnessPendingAmount { get; set; }
        public decimal? AdjustedLimit { get; set; }
        public string AdjustmentComments { get; set; }
        public decimal? LastYearAdjustedLimit { get; set; }
        /// <summary>
        /// Wallet amounts come in pairs for each component: a previous-year value and one with no
        /// year prefix.
        /// </summary>
        public decimal? PreviousYearHsaWalletAmount { get; set; }
        public decimal? HsaWalletAmount { get; set; }
        public decimal? PreviousYearWellnessWalletAmount { get; set; }
        public decimal? WellnessWalletAmount { get; set; }
        public decimal? PreviousYearRspWalletAmount { get; set; }
        public decimal? RspWalletAmount { get; set; }
        /// <summary>
        /// Adjustment amounts for each component and each year; AdjustedLimit and
        /// LastYearAdjustedLimit above cover the overall limit.
        /// </summary>
        public decimal? LastYearHsaAdjustmentAmount { get; set; }
        public decimal? LastYearWellnessAdjustmentAmount { get; set; }
        public decimal? LastYearRspAdjustmentAmount { get; set; }
        public decimal? CurrentYearHsaAdjustmentAmount { get; set; }
        public decimal? CurrentYearWellnessAdjustmentAmount { get; set; }
        public decimal? CurrentYearRspAdjustmentAmount { get; set; }
    }
}
