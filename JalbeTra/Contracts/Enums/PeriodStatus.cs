/*
 * Lists period states; ToDescription returns the Description text for display, e.g. ADJ gives
 * "Adjusting period" and NST gives "Period is not started yet".
 */
using System.ComponentModel;

namespace JalbeTra.Contracts.Enums
{
    public enum PeriodStatus
    {
        [Description("Current period")]
        CUR,
        [Description("Adjusting period")]
        ADJ,
        [Description("Reporting period")]
        RPT,
        [Description("Closed period")]
        CLS,
        [Description("Period is not started yet")]
        NST
    }
}
