// Part of the backend stand-in (see Program.cs): a small working replacement for the app's REST server.
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;

namespace EnterpriseApi
{
    /// <summary>
    /// A request as a handler sees it: the checked user, the body and the data.
    /// </summary>
    public class ApiRequest
    {
        public HttpContext Context { get; set; }
        public ApiData Data { get; set; }

        /// <summary>The user named by the Authorization header (never null in a handler).</summary>
        public User User { get; set; }

        /// <summary>The body as posted: "", "null" or JSON.</summary>
        public string BodyText { get; set; }

        /// <summary>
        /// The body as T. The client leaves out every 0, false and null field, so those keep T's
        /// defaults; an empty body or the text null gives a new T.
        /// </summary>
        public T Body<T>() where T : new()
        {
            if (string.IsNullOrWhiteSpace(BodyText))
            {
                return new T();
            }
            return JsonSerializer.Deserialize<T>(BodyText, Api.JsonOptions) ?? new T();
        }
    }

    /// <summary>
    /// Route registration and the checks every endpoint shares.
    /// </summary>
    public static class Api
    {
        public const string ApiKey = "YOUR_API_KEY";
        public const string ApiSecret = "YOUR_API_SECRET";
        public const int StampSkewSeconds = 300;
        public const string Unauthorized = "Unauthorized";

        /// <summary>
        /// Used for data.json, request bodies and answers: names as written (PascalCase), matched
        /// case-insensitively when read.
        /// </summary>
        public static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            PropertyNamingPolicy = null
        };

        /// <summary>
        /// Registers a handler for POST /api/v1/{url}, with or without a trailing slash, in any
        /// case. Before the handler runs: a wrong or missing X-PSK, X-Stamp or X-Signature answers
        /// HTTP 401 with an empty body; Authorization Basic credentials that match no user answer
        /// {"Value":false,"Success":false,"Message":unauthorizedMessage}. The handler's return
        /// value is sent as JSON with HTTP 200. Handlers run one at a time.
        /// </summary>
        public static void Map(WebApplication app, ApiData data, string url, Func<ApiRequest, object> handler,
            string unauthorizedMessage = Unauthorized)
        {
            app.MapPost("/api/v1/" + url.Trim('/'), async (HttpContext context) =>
            {
                if (!SignatureIsValid(context))
                {
                    return Results.StatusCode(StatusCodes.Status401Unauthorized);
                }

                var user = FindUser(data, context.Request.Headers.Authorization.ToString());
                if (user == null)
                {
                    return Results.Json(Fail(unauthorizedMessage), JsonOptions);
                }

                string body;
                using (var reader = new StreamReader(context.Request.Body, Encoding.UTF8))
                {
                    body = await reader.ReadToEndAsync();
                }

                var request = new ApiRequest { Context = context, Data = data, User = user, BodyText = body };
                object answer;
                lock (data)
                {
                    answer = handler(request);
                }
                return Results.Json(answer, JsonOptions);
            });
        }

        /// <summary>
        /// The answer for a logical failure. Handlers whose callers iterate arrays add them, empty.
        /// </summary>
        public static object Fail(string message)
        {
            return new { Value = false, Success = false, Message = message };
        }

        /// <summary>
        /// A request date as the client formats it ("MM-dd-yyyy"); null when absent or unreadable.
        /// </summary>
        public static DateTime? ParseDate(string text)
        {
            if (DateTime.TryParseExact(text, "MM-dd-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            {
                return date;
            }
            return null;
        }

        /// <summary>
        /// base64(HMACSHA256(secret, message)), as the client signs.
        /// </summary>
        public static string Sign(string message)
        {
            var hash = HMACSHA256.HashData(Encoding.UTF8.GetBytes(ApiSecret), Encoding.UTF8.GetBytes(message));
            return Convert.ToBase64String(hash);
        }

        /// <summary>
        /// X-PSK is the key, X-Stamp is within the allowed skew, and X-Signature signs
        /// key + stamp + the absolute URL as posted + "POST", with the scheme http or https.
        /// </summary>
        static bool SignatureIsValid(HttpContext context)
        {
            var headers = context.Request.Headers;
            string stamp = headers["X-Stamp"];
            string signature = headers["X-Signature"];
            if (headers["X-PSK"] != ApiKey || !long.TryParse(stamp, out var seconds) || string.IsNullOrEmpty(signature))
            {
                return false;
            }
            if (Math.Abs(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - seconds) > StampSkewSeconds)
            {
                return false;
            }

            // The URL as the client posted it: the Host header and the request target, without a
            // query.
            var target = context.Features.Get<IHttpRequestFeature>()?.RawTarget ?? context.Request.Path.ToString();
            var queryStart = target.IndexOf('?');
            var path = queryStart < 0 ? target : target.Substring(0, queryStart);
            foreach (var scheme in new[] { "http", "https" })
            {
                var url = scheme + "://" + context.Request.Host.Value + path;
                if (Sign(ApiKey + stamp + url + "POST") == signature)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The user named by "Basic base64(email:password)", or null.
        /// </summary>
        static User FindUser(ApiData data, string authorization)
        {
            const string prefix = "Basic ";
            if (authorization == null || !authorization.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            string pair;
            try
            {
                pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(prefix.Length).Trim()));
            }
            catch (FormatException)
            {
                return null;
            }

            var colon = pair.IndexOf(':');
            if (colon < 0)
            {
                return null;
            }
            lock (data)
            {
                return data.FindUser(pair.Substring(0, colon), pair.Substring(colon + 1));
            }
        }
    }
}
