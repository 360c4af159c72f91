/*
 * Validation rule that passes only for a string containing a non-whitespace character; null and
 * non-string values fail.
 */
using JalbeTra.Contracts.General;

namespace JalbeTra.Validation.ValidationRules
{
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }

            return !string.IsNullOrWhiteSpace(value as string);
        }
    }
}
