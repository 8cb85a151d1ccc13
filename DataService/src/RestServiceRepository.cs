/*
 * Sends JSON REST requests and returns the replies as strings or byte arrays. Each call builds its
 * own HttpClient for BASE_URI plus an API version, then lets the virtual SetHeaders add headers to
 * it. The response goes through GetResponse or GetByteResponse, and both call
 * HandleUnauthorizedResponse on a 401. Exceptions in the string methods become a JSON string
 * {"Success": false, "Message": ...}, and non-200 replies return the server's body when there is
 * one. The byte methods return null in place of the bytes or of the whole tuple.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Sentry;
using System.Collections.Generic;
using DataService.Helpers;

namespace DataService
{
    /// <summary>
    /// This service handles all responsibility for communicating with our remote server.
    /// </summary>
    public class RestServiceRepository
    {
        /// <summary>
        /// Read each time a client is built, so a SetBaseUri change applies to the next request.
        /// The version is appended directly: "X/" with v1 gives the base address "X/v1/".
        /// </summary>
        protected string BASE_URI;
        public const string CONTENT_TYPE = "application/json";
        /// <summary>
        /// Same text that BuildHttpStatusCodeError puts in Message for a 401 with no body or reason
        /// phrase; ServerError likewise matches the 500 text.
        /// </summary>
        public const string LoginErrorMessage = "Unauthorized";
        public const string ConnectionErrorMessage = "Not connected to the internet";
        public const string ServerError = "Server Error";
        public const string TimedOutError = "Network call timed out";
        public const string UnknownError = "Unknown Error";
        /// <summary>
        /// Default client timeout in milliseconds (60 s); PostAsync can override it per call.
        /// </summary>
        private const int timeout = 60000;

        public RestServiceRepository(string baseURI)
        {
            BASE_URI = baseURI;
        }

        public void SetBaseUri(string baseUri)
        {
            BASE_URI = baseUri;
        }

        /// <summary>
        /// Builds a new client per request, with gzip/deflate decompression and Sentry's handler
        /// wrapping the socket handler; every caller disposes it with using.
        /// </summary>
        private HttpClient CreateHttpClient(string version = "v1", int customTimeout = timeout)
        {
            var handler = new HttpClientHandler();
            handler.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
            return new HttpClient(new SentryHttpMessageHandler(handler)) { BaseAddress = new Uri(BASE_URI + version + "/"), Timeout = TimeSpan.FromMilliseconds(customTimeout) };
        }

        /// <summary>
        /// This is implemented by subclasses to add authorization headers
        /// </summary>
        /// <param name="client"></param>
        /// <param name="url"></param>
        /// <param name="postMessage"></param>
        public virtual async Task SetHeaders(HttpClient client, string url, string postMessage)
        {
            // The base hook only clears the default headers; because each request gets a new
            // client, headers an override adds apply to that request alone.
            client.DefaultRequestHeaders.Clear();
        }

        /// <summary>
        /// Empty in this class; a subclass can override it to take a new token.
        /// </summary>
        public virtual void UpdateAuthHeaders(string AuthToken)
        { }

        /// <summary>
        /// Omits null members and members equal to their type's default, such as 0 or false, so a
        /// field set to 0 is not sent at all.
        /// </summary>
        protected string GetSerializedData(object request)
        {
            var serializerSettings = new JsonSerializerSettings();
            serializerSettings.NullValueHandling = NullValueHandling.Ignore;
            serializerSettings.DefaultValueHandling = DefaultValueHandling.Ignore;
            var serializedData = JsonConvert.SerializeObject(request, serializerSettings);

            if (string.IsNullOrWhiteSpace(serializedData))
            {
                serializedData = "";
            }

            return serializedData;
        }

        /// <summary>
        /// Calls HandleUnauthorizedResponse on a 401 before reading, reads the whole body, then
        /// returns null for any status other than 200; a 201 with content still yields null.
        /// </summary>
        protected async Task<byte[]> GetByteResponse(HttpResponseMessage response, string url)
        {
            using (HttpContent content = response.Content)
            {
                byte[] result = null;

                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    await HandleUnauthorizedResponse(url);
                }

                result = await content.ReadAsByteArrayAsync();

                if(response.StatusCode != HttpStatusCode.OK)
                {
                    return null;
                }

                return result;
            }
        }

        /// <summary>
        /// For 200 returns the body. For other codes it returns the body if non-empty, else error
        /// JSON built from the reason phrase, else the status-only form. A 404 with an empty body
        /// and reason "Not Found" gives {"Success": false, "Message": "Not Found"}, and a 404 with
        /// no reason phrase gives null.
        /// </summary>
        protected async Task<string> GetResponse(HttpResponseMessage response, string url)
        {
            using (HttpContent content = response.Content)
            {
                string result = "";

                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    await HandleUnauthorizedResponse(url);
                }

                result = await content.ReadAsStringAsync();

                if (response.StatusCode != HttpStatusCode.OK)
                {
                    return string.IsNullOrEmpty(result) ? string.IsNullOrEmpty(response.ReasonPhrase) ?
                        BuildHttpStatusCodeError(response.StatusCode) : 
                        BuildHttpStatusCodeError(response.StatusCode, response.ReasonPhrase) : result;
                }

                return result;
            }

        }

        /// <summary>
        /// Returns the Content-Disposition file name with the bytes. The bytes are null for non-200
        /// replies, and the whole tuple is null if any exception occurs, including a timeout.
        /// </summary>
        public virtual async Task<Tuple<string, byte[]>> GetByteAsync(string url, Dictionary<string, string> request)
        {
            byte[] result = null;

            try
            {
                var urlParameters = "";

                // Keys and values are URL-encoded. A null request throws and returns null.
                foreach (KeyValuePair<string, string> item in request)
                {
                    if (urlParameters.Length > 0)
                    {
                        urlParameters += "&";
                    }
                    // WebUtility.UrlEncode turns spaces into '+': {a: "1", b: "x y"} yields
                    // a=1&b=x+y.
                    urlParameters += WebUtility.UrlEncode(item.Key) + "=" + WebUtility.UrlEncode(item.Value);
                }

                string urlWithRequest = url + "?" + urlParameters;

                using (HttpClient client = CreateHttpClient())
                {
                    // Signs with the bare url and an empty body; the query string is not passed to
                    // SetHeaders.
                    await SetHeaders(client, url, "");
                    using (HttpResponseMessage response = await client.GetAsync(urlWithRequest))
                    {
                        using (HttpContent content = response.Content)
                        {
                            result = await GetByteResponse(response, url);
                            // With no Content-Disposition header the file name is null.
                            return new Tuple<string, byte[]>(content.Headers.ContentDisposition?.FileName, result);
                        }
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same flow as GetByteAsync, but POSTs the filtered JSON body; SetHeaders still receives
        /// an empty body, unlike in PostAsync.
        /// </summary>
        public async Task<Tuple<string, byte[]>> PostByteAsync(string url, object postMessage)
        {
            byte[] result = null;

            try
            {
                var serializedData = GetSerializedData(postMessage);

                using (HttpClient client = CreateHttpClient())
                {
                    await SetHeaders(client, url, "");
                    using (HttpResponseMessage response = await client.PostAsync(url, new StringContent(serializedData, Encoding.UTF8, CONTENT_TYPE)))
                    {
                        using (HttpContent content = response.Content)
                        {
                            result = await GetByteResponse(response, url);
                            return new Tuple<string, byte[]>(content.Headers.ContentDisposition?.FileName, result);
                        }
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// This method handles all get requests
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public virtual async Task<string> GetAsync(string url, Dictionary<string, string> request = null)
        {
            var data = "";

            try
            {
                string urlParameters = "";

                if (request != null)
                {
                    foreach (KeyValuePair<string, string> item in request)
                    {
                        if (urlParameters.Length > 0)
                        {
                            urlParameters += "&";
                        }
                        urlParameters += WebUtility.UrlEncode(item.Key) + "=" + WebUtility.UrlEncode(item.Value);
                    }
                }

                // With no parameters the URL still gets a trailing "?", so "items" becomes
                // "items?".
                string urlWithRequest = url + "?" + urlParameters;

                using (HttpClient client = CreateHttpClient())
                {
                    await SetHeaders(client, url, "");
                    using (HttpResponseMessage response = await client.GetAsync(urlWithRequest))
                    {
                        using (var content = response.Content)
                        {
                            data = await GetResponse(response, url);
                            return data;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including the TaskCanceledException of a timeout, becomes
                // {"Success": false, "Message": <text>} with the text JSON-escaped; data is set
                // only just before returning, so the text is normally ex.Message.
                return BuildHttpStatusCodeError(HttpStatusCode.InternalServerError,
                    string.IsNullOrEmpty(data) ? ex.Message : data);
            }
        }

        /// <summary>
        /// url is relative to BASE_URI + version + "/"; version and customTimeout configure the
        /// client for this call only.
        /// </summary>
        public virtual async Task<string> PostAsync(string url, object postMessage = null, string version = "v1", int customTimeout = timeout)
        {
            var data = "";
            try
            {
                var serializedData = GetSerializedData(postMessage) ?? string.Empty;

                using (HttpClient client = CreateHttpClient(version, customTimeout))
                {
                    // Here SetHeaders gets the versioned path, such as "v1/login", and the actual
                    // JSON body, so an override can sign both.
                    await SetHeaders(client, version + "/" + url, serializedData);
                    using (HttpResponseMessage response = await client.PostAsync(url,
                        new StringContent(serializedData, Encoding.UTF8, CONTENT_TYPE)))
                    {
                        data = await GetResponse(response, url);
                        return data;
                    }
                }
            }
            catch (Exception ex)
            {
                return BuildHttpStatusCodeError(HttpStatusCode.InternalServerError,
                    string.IsNullOrEmpty(data) ? ex.Message : data);
            }
        }

        /// <summary>
        /// This allows us to tell the calling method that the user needs to log back in so we can present the Login screen
        /// </summary>
        /// <param name="url"></param>
        public virtual async Task HandleUnauthorizedResponse(string url = "")
        { }

        /// <summary>
        /// The error text is quoted and escaped as a JSON string. Status OK returns null.
        /// </summary>
        protected string BuildHttpStatusCodeError(HttpStatusCode status, string error)
        {
            // Error text `Bad "id"` with status 400 gives {"Success": false, "Message": "Bad
            // \"id\""}.
            if(status != HttpStatusCode.OK)
            {
                string err = JsonConvert.ToString(error);
                return "{\"Success\": false, \"Message\": " + err + "}";
            }
            return null;
        }

        /// <summary>
        /// Only 401 and 500 have a fixed message; any other status returns null, which GetResponse
        /// passes straight back to its caller.
        /// </summary>
        protected string BuildHttpStatusCodeError(HttpStatusCode status)
        {
            if (status == HttpStatusCode.Unauthorized)
            {
                string err = "\"Unauthorized\"";
                return "{\"Success\": false, \"Message\": " + err + "}";
            }
            else if (status == HttpStatusCode.InternalServerError)
            {
                string err = "\"Server Error\"";
                return "{\"Success\": false, \"Message\": " + err + "}";
            }
            return null;
        }

        /// <summary>
        /// Forward to HeadersManager; they are protected so that SetHeaders overrides in subclasses
        /// can call them.
        /// </summary>
        protected string CreateSignatureHash(string signature, string secret)
        {
            return HeadersManager.CreateSignatureHash(signature, secret);
        }

        protected long GetTimeStamp()
        {
            return HeadersManager.GetTimeStamp();
        }
    }
}
