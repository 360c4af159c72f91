/*
 * Lists record states whose Description supplies the text shown through ToDescription, so
 * Status.ISS displays as "Pending" and Status.AGG as "Aggregated".
 */
using System.ComponentModel;

namespace JalbeTra.Contracts.Enums
{
    public enum Status
    {
        [Description("Pending")]
        ISS, //Issued

        [Description("Completed")]
        CMP,

        [Description("Cancelled")]
        CAN,

        [Description("Deleted")]
        DEL,

        [Description("Active")]
        ACT,

        [Description("Inactive")]
        ICT,

        [Description("Aggregated")]
        AGG
    }
}
