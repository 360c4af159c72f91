/*
 * Value and text pair, shaped like an option in a selection list.
 */
namespace JalbeTra.Models
{
    public class ClaimExpense
    {
        public string Value { get; set; }
        public string Text { get; set; }
    }
}
