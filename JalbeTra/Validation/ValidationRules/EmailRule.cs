/*
 * Validation rule that accepts a value only when it is non-null and, read as a string, matches an
 * address pattern.
 */
using System.Text.RegularExpressions;

using JalbeTra.Contracts.General;

namespace JalbeTra.Validation.ValidationRules
{
    public class EmailRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }

            string email = value as string;
            var regEx = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");

            return regEx.Match(email).Success;
        }
    }
}
