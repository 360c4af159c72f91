/*
 * Named date range with a PeriodStatus; the dates are non-nullable and default to
 * DateTime.MinValue when unset.
 */
using System;

using JalbeTra.Contracts.Enums;

namespace JalbeTra.Models
{
    public class Period
    {
        public string PeriodName { get; set; }
        public DateTime PeriodStartDate { get; set; }
        public DateTime PeriodEndDate { get; set; }

        public PeriodStatus PeriodStatus { get; set; }
    }
}
