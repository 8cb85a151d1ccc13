/*
 * Builds the authentication headers for calls to a REST service. The credential is either Base64
 * of a user name and password or a token passed in ready-made. SetHeaders reads one timestamp,
 * builds a signature from it, hashes that with the secret and writes every header onto the
 * client's default headers.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using DataService;

namespace Enterprise.Services
{
    public class EnterpriseRepository : RestServiceRepository
    {
        public string AuthToken { get; }
        public string UserName { get; }

        public string AcceptEncoding { get { return "gzip, deflate"; } }

        readonly string API_KEY = "YOUR_API_KEY";
        readonly string SECRET = "YOUR_API_SECRET";

        public EnterpriseRepository(string baseURI, string username, string password) : base(baseURI)
        {
            BASE_URI = baseURI;
            UserName = username;

            // The token is Base64 of the UTF-8 text "user:password", so user "a" and password "b"
            // give the Base64 of "a:b".
            AuthToken = CreateAuthToken(username, password);
        }

        /// <summary>
        /// Only the token is known on this path, so UserName stays null.
        /// </summary>
        public EnterpriseRepository(string baseURI, string authToken) : base(baseURI)
        {
            BASE_URI = baseURI;

            AuthToken = authToken;
        }

        string CreateAuthToken(string username, string password)
        {
            string authInfo = String.Format("{0}:{1}", username, password);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo));
        }

        public string GetHeaderAPIKey()
        {
            return API_KEY;
        }

        public string GetHeaderTimeStamp()
        {
            return GetTimeStamp().ToString();
        }

        public string GetHeaderSignature(string timeStamp, string url)
        {
            // Key, timestamp, base address, relative URL and the literal POST are joined with no
            // separators; the hash of this string goes into X-Signature.
            return API_KEY + timeStamp + BASE_URI + url + "POST";
        }

        public string GetHeaderSignatureHash(string signature)
        {
            return CreateSignatureHash(signature, SECRET);
        }

        public override async Task SetHeaders(HttpClient client, string url, string postMessage)
        {
            // One timestamp feeds both the signature and the X-Stamp header, so the two match.
            var timeStamp = GetHeaderTimeStamp();
            var signature = GetHeaderSignature(timeStamp, url);

            // Clearing first stops repeated calls on a shared client from stacking duplicate
            // headers.
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", AuthToken);
            client.DefaultRequestHeaders.Add("X-PSK", API_KEY);
            client.DefaultRequestHeaders.Add("X-Stamp", timeStamp);
            client.DefaultRequestHeaders.Add("X-Signature", GetHeaderSignatureHash(signature));
            client.DefaultRequestHeaders.Add("Accept-Encoding", AcceptEncoding);
        }
    }
}
