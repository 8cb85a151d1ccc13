/*
 * Checks an address against a fixed case-insensitive pattern. Null or empty input is rejected
 * before any matching, and a match that runs past 250 ms counts as invalid instead of throwing.
 */
using System;
using System.Text.RegularExpressions;

namespace Utilities.Validation
{
    public class EmailValidation : IValidation<string>
    {
        public bool IsValid(string input)
        {
            try
            {
                return !(string.IsNullOrEmpty(input)) &&
                       Regex.Match(input, "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-\\w]*[0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase,
                           TimeSpan.FromMilliseconds(250)).Success;
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }
    }
}
