/*
 * Static request-signing helpers: one gives the current Unix time in whole seconds, the other a
 * Base64 HMAC-SHA256 of a string under a UTF-8 key. RestServiceRepository calls both through its
 * protected wrappers.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DataService.Helpers
{
    public static class HeadersManager
    {

        public static long GetTimeStamp()
        {
            DateTime baseDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            TimeSpan epochTime = DateTime.Now.ToUniversalTime() - baseDateTime;
            // The millisecond count is truncated to a long before the integer division, so 5,999
            // ms gives 5.
            return (long)epochTime.TotalMilliseconds / 1000;
        }

        public static string CreateSignatureHash(string signature, string secret)
        {
            byte[] data = Encoding.UTF8.GetBytes(signature);
            HMACSHA256 shaM = new HMACSHA256(Encoding.UTF8.GetBytes(secret));

            var hash = shaM.ComputeHash(data);

            return Convert.ToBase64String(hash);
        }
    }
}
