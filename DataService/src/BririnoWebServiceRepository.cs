/*
 * Sends a JSON object to a SOAP endpoint and returns the JSON text from the reply. PostAsync
 * serializes the object, wraps it in CDATA inside a SOAP envelope, signs the whole envelope with a
 * timestamp and HMAC in per-request headers, posts it through one shared HttpClient, then extracts
 * the text of the namespaced <xmlRoot>Response element. Transport failures collapse to an empty
 * string in ReadXmlResponse, which XDocument.Parse then rejects, so errors reach the caller of
 * PostAsync as exceptions rather than as an empty result.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace DataService
{
    /// <summary>
    /// This service handles all responsibility for communicating with our remote server.
    /// </summary>
    public class BririnoWebServiceRepository
    {
        public const string LoginErrorMessage = "Email/Password is incorrect";
        public const string ConnectionErrorMessage = "Not connected to the internet";
        public const string ServerError = "Server Error";
        public const string TimedOutError = "Network call timed out";
        public const string UnknownError = "Unknown Error";
        /// <summary>
        /// Created once in the constructor and reused for every call; when its 90 000 ms timeout
        /// expires, the request throws OperationCanceledException, which ReadXmlResponse turns into
        /// an empty string.
        /// </summary>
        private HttpClient client;
        /// <summary>
        /// HMAC key for the X-Signature header; CreateSignatureHash uses its UTF-8 bytes as the
        /// key.
        /// </summary>
        readonly string SECRET = "YOUR_SECRET_HERE";

        readonly string BASE_URI;

        public BririnoWebServiceRepository(string baseURI)
        {
            BASE_URI = baseURI;

            InitializeHttpClient(baseURI);
        }

        private void InitializeHttpClient(string baseURI)
        {
            HttpClientHandler handler = new HttpClientHandler();

            // One HttpClient serves every request; SetHeaders writes each request's own headers,
            // so overlapping PostAsync calls keep their own signature.
            client = new HttpClient(handler);
            client.Timeout = TimeSpan.FromMilliseconds(90000);
        }

        /// <summary>
        /// Attaches postMessage as a UTF-8 text/xml body to an already-headed request and returns
        /// the raw reply text whatever the HTTP status; any exception yields an empty string.
        /// </summary>
        private async Task<string> ReadXmlResponse(HttpRequestMessage request, string postMessage)
        {
            try
            {
                // Always posts to BASE_URI; the SOAP method travels in the SOAPAction header and
                // the envelope.
                request.Content = new StringContent(postMessage, Encoding.UTF8, "text/xml");
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    var result = "";
                    // Compressed bodies are read fully into memory and inflated here, because the
                    // shared handler has no AutomaticDecompression set.
                    if (response.Content.Headers.ContentEncoding.Contains("gzip") ||
                        response.Content.Headers.ContentEncoding.Contains("deflate"))
                    {
                        var inStream = new MemoryStream(await response.Content.ReadAsByteArrayAsync());
                        var gzipStream = new GZipStream(inStream, CompressionMode.Decompress);
                        var reader = new StreamReader(gzipStream);
                        result = reader.ReadToEnd();
                    }
                    else
                    {
                       result = await response.Content.ReadAsStringAsync();
                    }
                    
                    return result;
                }
            }
            catch (OperationCanceledException)
            {
                return string.Empty;
            }
            catch (WebException)
            {
                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// API POST request
        /// </summary>
        /// <param name="soapMethod"></param>
        /// <param name="postMessage">The POST body</param>
        /// <returns></returns>
        public async Task<string> PostAsync(string soapMethod, object postMessage, string xmlRoot)
        {
            // The JSON body is embedded in CDATA; a "]]>" in it is split across two sections.
            string soapRequest = ConstructSoapRequest(soapMethod,
                                                       JsonConvert.SerializeObject(postMessage));

            // A fresh HttpRequestMessage per call lets the signature headers live on the request
            // rather than on the shared client.
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, new Uri(BASE_URI));
            // The signature is computed over soapRequest, the same string ReadXmlResponse then
            // sends as the body; signing any other text would make X-Signature disagree with the
            // payload.
            SetHeaders(soapMethod, soapRequest, request.Headers);

            string soapResponse = await ReadXmlResponse(request, soapRequest);
            // xmlRoot must name the method whose <xmlRoot>Response element the reply contains.
            return ParseSoapResponseIntoJson(soapResponse, xmlRoot);
        }
                 

        /// <summary>
        /// Adds SOAPAction, X-Stamp in Unix seconds, and X-Signature, the Base64 HMAC-SHA256 of the
        /// stamp text followed by the body: stamp 1500 and body B sign the string "1500B".
        /// </summary>
        private void SetHeaders(string soapMethod, string postBody, HttpRequestHeaders headers)
        {
            long timeStamp = GetTimeStamp();
            string signatureHash = GetSignatureHash(timeStamp, postBody, SECRET);

            headers.Add("SOAPAction", "http://bririno.com/api/services/" + soapMethod);
            headers.Add("X-Stamp", timeStamp.ToString());
            headers.Add("X-Signature", signatureHash);
        }

        /// <summary>
        /// Wraps text in a CDATA section, splitting at each "]]&gt;": "a]]&gt;b" becomes
        /// &lt;![CDATA[a]]]]&gt;&lt;![CDATA[&gt;b]]&gt;, which an XML parser reads back as
        /// a]]&gt;b.
        /// </summary>
        private string CDataWrapper(string request)
        {
            return "<![CDATA[" + request.Replace("]]>", "]]]]><![CDATA[>") + "]]>";
        }

        /// <summary>
        /// soapMethod becomes an element name in the service namespace, so it has to be a valid XML
        /// name; the JSON sits inside its &lt;request&gt; child.
        /// </summary>
        private string ConstructSoapRequest(string soapMethod, string inputJson)
        {
            string soapRequest =
                $@"<?xml version=""1.0"" encoding=""utf-8""?>
                <soap:Envelope xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"">
                    <soap:Body>
                        <{soapMethod} xmlns=""http://bririno.com/api/services"">
                            <request>
                                {CDataWrapper(inputJson)}
                            </request>
                        </{soapMethod}>
                    </soap:Body>
                </soap:Envelope>";


            return soapRequest;
        }

        /// <summary>
        /// Strips U+0000, which XDocument.Parse rejects, before the reply is parsed.
        /// </summary>
        private string RemoveNullCharacters(string input)
        {
            return input.Replace("\0", string.Empty);

        }

        public static string RemoveTroublesomeCharacters(string inString)
        {
            if (inString == null)
            {
                return null;
            }

            StringBuilder newString = new StringBuilder();
            char current;

            for (int i = 0; i < inString.Length; i++)
            {
                current = inString[i];
                if ((current == 0x9 || current == 0xA || current == 0xD) ||
                    (current >= 0x20 && current <= 0xD7FF) ||
                    (current >= 0xE000 && current <= 0xFFFD))
                {
                    newString.Append(current);
                }
            }

            return newString.ToString();
        }

        private string ParseSoapResponseIntoJson(string response, string xmlRoot)
        {
            var text =  RemoveNullCharacters(response);

            XDocument doc = XDocument.Parse(text);
            const string ns = "http://bririno.com/api/services";

            // Searches the whole document for the local name xmlRoot + "Response" in the service
            // namespace; xmlRoot "GetUser" looks for {ns}GetUserResponse. With no match, result is
            // null and reading Value throws.
            var result = doc.Descendants(XNamespace.Get(ns) + xmlRoot + "Response").FirstOrDefault();

            // Value is the concatenated text of the element and all its descendants, with any
            // CDATA markers removed.
            return result.Value;
        }

        private string GetSignatureHash(long timeStamp, string postMessage, string secret)
        {
            string signature = timeStamp + postMessage;
            return CreateSignatureHash(signature, secret);
        }

        private long GetTimeStamp()
        {
            var baseDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            TimeSpan epochTime = DateTime.Now.ToUniversalTime() - baseDateTime;
            // Casts milliseconds to long before dividing, so the result is truncated to whole
            // seconds: 7,999 ms gives 7.
            return (long)epochTime.TotalMilliseconds / 1000;
        }

        /// <summary>
        /// Keys HMAC-SHA256 with the UTF-8 bytes of secret and returns the 32-byte digest, read
        /// from Hash after ComputeHash, as 44 Base64 characters.
        /// </summary>
        private string CreateSignatureHash(string signature, string secret)
        {
            byte[] data = Encoding.UTF8.GetBytes(signature);
            HMACSHA256 shaM = new HMACSHA256(Encoding.UTF8.GetBytes(secret));

            shaM.ComputeHash(data);

            return Convert.ToBase64String(shaM.Hash);
        }
    }
}
