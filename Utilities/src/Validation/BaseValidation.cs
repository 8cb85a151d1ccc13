/*
 * Valid only when input is non-null, differs from default(T) and has non-blank text, so int 0 and
 * "  " both fail.
 */
using System;

namespace Utilities.Validation
{
    public class BaseValidation<T> : IValidation<T>
    {
        public bool IsValid(T input)
        {
            if (input != null && !input.Equals((default(T))))
            {
                return !String.IsNullOrWhiteSpace(input.ToString());
            }
            return false;
        }
    }
}
