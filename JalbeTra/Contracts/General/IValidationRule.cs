/*
 * Declares a validation rule: Check tests a value of type T, and ValidationMessage holds the text
 * shown when the check fails.
 */
namespace JalbeTra.Contracts.General
{
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        bool Check(T value);
    }

}
