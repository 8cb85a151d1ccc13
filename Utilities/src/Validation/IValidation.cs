/*
 * Contract for a check that accepts or rejects one input of type T.
 */
namespace Utilities.Validation
{
    public interface IValidation<T>
    {
        bool IsValid(T input);
    }
}
