/*
 * Lists plan components; Description supplies the display text, which differs from some member
 * names, e.g. ToDescription on CCW returns "TWA".
 */
using System.ComponentModel;

namespace JalbeTra.Contracts.Enums
{
    public enum CalriRenPlanComponent
    {
        [Description("TWA")]
        CCW,

        [Description("HSA")]
        PHSP,

        [Description("RSP")]
        RSP,

        [Description("None")]
        NONE
    }
}
