/*
 * Accepts a non-empty string made only of letters, digits, spaces, apostrophes, hyphens and
 * periods, e.g. "O'Neil-Smith Jr."; matching is capped at 250 ms, and a timeout counts as invalid.
 */
using System.Text.RegularExpressions;


namespace Utilities.Validation
{
    public class AlphaNumValidation : IValidation<string>
    {
        public bool IsValid(string input)
        {
            try
            {
                return !(string.IsNullOrEmpty(input)) &&
                    Regex.Match(input, @"^[A-Za-z0-9 '\-.]+$", RegexOptions.IgnoreCase, System.TimeSpan.FromMilliseconds(250)).Success;
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }
    }
}
