/*
 * Exercises the service library directly against a real HTTP endpoint rather than through the app.
 * Each server test starts a Loopback listener and sets its Reply to a canned answer built by Send,
 * often a SOAP envelope made by Asmx. It then calls the SOAP repository, the REST subclass Rest or
 * a static wrapper, and checks both the returned string and what Loopback recorded in Received.
 * The small model, transformer and Rev classes give the wrappers types to deserialize into and
 * transform. Header signing, reflection and validation helpers are tested on their own, with no
 * server.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using DataService;
using DataService.Helpers;
using Utilities;
using Utilities.Validation;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The library calls the app does not reach; a server is played by an HttpListener on a free
    /// loopback port, which records what it received.
    /// </summary>
    public class LibraryTests
    {
        /// <summary>
        /// Serves requests one at a time on a background task, so Reply must be set before the call
        /// under test, and Received grows in arrival order.
        /// </summary>
        sealed class Loopback : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            /// <summary>
            /// The port is chosen once, when the object is built, so the listener prefix and Url
            /// always agree; HttpListener prefixes must end in a slash.
            /// </summary>
            public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";
            /// <summary>
            /// Each entry copies the headers into a new collection and the body into a byte array,
            /// so both stay readable after the response is closed.
            /// </summary>
            public readonly List<(string Method, string Path, NameValueCollection Headers, byte[] Body)> Received = new();
            /// <summary>
            /// The default reply writes nothing, so the client gets status 200 and an empty body.
            /// </summary>
            public Action<HttpListenerResponse> Reply = r => { };

            public Loopback()
            {
                listener.Prefixes.Add(Url);
                listener.Start();
                // The accept loop runs off the test thread; closing the listener in Dispose makes
                // the pending GetContextAsync fail, which ends the loop.
                Task.Run(async () =>
                {
                    while (listener.IsListening)
                    {
                        var context = await listener.GetContextAsync();
                        var body = new MemoryStream();
                        // The whole request body is read before Reply runs, so Received holds the
                        // complete request even though the client is still waiting for an answer.
                        context.Request.InputStream.CopyTo(body);
                        Received.Add((context.Request.HttpMethod, context.Request.RawUrl, new NameValueCollection(context.Request.Headers), body.ToArray()));
                        Reply(context.Response);
                        // Closing the response sends it; Reply only has to set the status, headers
                        // and body.
                        context.Response.Close();
                    }
                });
            }

            /// <summary>
            /// Binding to port 0 makes the OS assign an unused port, which is read and then
            /// released; tests also use it to get an address where nothing listens.
            /// </summary>
            public static int FreePort()
            {
                var tcp = new TcpListener(IPAddress.Loopback, 0);
                tcp.Start();
                var port = ((IPEndPoint)tcp.LocalEndpoint).Port;
                tcp.Stop();
                return port;
            }

            public void Dispose() => listener.Close();
        }

        /// <summary>
        /// Headers come as name/value pairs, so Send(200, body, null, "Content-Encoding", "gzip")
        /// adds one header; a null reason keeps the default status text.
        /// </summary>
        static Action<HttpListenerResponse> Send(int status, object body, string reason = null, params string[] headers) => r =>
        {
            r.StatusCode = status;
            if (reason != null) r.StatusDescription = reason;
            for (int i = 0; i < headers.Length; i += 2) r.AddHeader(headers[i], headers[i + 1]);
            // A byte array is written as it is; any other body must be a string, which is written
            // as UTF-8.
            var bytes = body as byte[] ?? Encoding.UTF8.GetBytes((string)body);
            r.OutputStream.Write(bytes, 0, bytes.Length);
        };

        const string Services = "http://bririno.com/api/services";

        /// <summary>
        /// Builds the SOAP 1.1 envelope the repository reads: a {method}Response element in the
        /// service namespace that wraps {method}Result. The result is inserted without escaping, so
        /// callers pass XML-escaped JSON or CDATA.
        /// </summary>
        static string Asmx(string method, string result) =>
            $"<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><{method}Response xmlns=\"{Services}\">" +
            $"<{method}Result>{result}</{method}Result></{method}Response></soap:Body></soap:Envelope>";

        class Store
        {
            public int StoreId { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Returns a fixed text for a null model, which lets the tests see that the transformer
        /// still runs after a failed fetch or parse.
        /// </summary>
        class NameOf : ModelTransformer<Store, string>
        {
            public override string Transform(Store model) => model?.Name ?? "no store";
        }

        class Rev : IRevModel
        {
            public bool Success { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// Overrides the unauthorized hook to record the URL it receives instead of acting on it;
        /// the REST tests assert on this list.
        /// </summary>
        class Rest : RestServiceRepository
        {
            public readonly List<string> Unauthorized = new();
            public Rest(string baseURI) : base(baseURI) { }
            public override async Task HandleUnauthorizedResponse(string url = "") => Unauthorized.Add(url);
        }

        [Fact]
        public async Task SoapPostSendsASignedEnvelopeAndReturnsTheJsonOfTheResponseElement()
        {
            using var server = new Loopback();
            server.Reply = Send(200, Asmx("GetStores", "[{&quot;StoreId&quot;:101,&quot;Name&quot;:&quot;North&quot;}]"));
            var before = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // The arguments are the SOAP method name, the request object and the action name; the
            // text of the Result element, once XML-unescaped, comes back as the JSON string.
            var json = await new BririnoWebServiceRepository(server.Url + "service.asmx").PostAsync("GetStores", new Store { StoreId = 101 }, "GetStores");
            Assert.Equal("[{\"StoreId\":101,\"Name\":\"North\"}]", json);

            var (method, path, headers, body) = server.Received.Single();
            // The request goes to the exact path in the repository URI, as SOAP XML in UTF-8.
            Assert.Equal(("POST", "/service.asmx", "text/xml; charset=utf-8"), (method, path, headers["Content-Type"]));
            Assert.Equal("http://bririno.com/api/services/GetStores", headers["SOAPAction"]);
            // The stamp must be Unix seconds taken during the call, so it lies between the two
            // clock readings around it.
            Assert.InRange(long.Parse(headers["X-Stamp"]), before, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            // The signature covers the UTF-8 stamp followed by the exact body bytes, as Base64
            // HMAC-SHA256; recomputing it here checks both the order and the key.
            var signed = Encoding.UTF8.GetBytes(headers["X-Stamp"]).Concat(body).ToArray();
            Assert.Equal(Convert.ToBase64String(new HMACSHA256(Encoding.UTF8.GetBytes("YOUR_SECRET_HERE")).ComputeHash(signed)), headers["X-Signature"]);
            XNamespace ns = Services;
            // The request JSON travels as the text of a request element inside the method element,
            // both in the service namespace.
            var request = XDocument.Parse(Encoding.UTF8.GetString(body)).Descendants(ns + "GetStores").Single().Element(ns + "request");
            // Default JSON settings: the null Name is sent too.
            Assert.Equal("{\"StoreId\":101,\"Name\":null}", request.Value.Trim());
        }

        [Fact]
        public async Task SoapReplyIsInflatedAndStrippedOfNullsWhateverItsStatus()
        {
            using var server = new Loopback();
            var repository = new BririnoWebServiceRepository(server.Url);
            // Both loops send gzip-compressed bytes and change only the header, so passing shows
            // the reply is inflated the same way whichever encoding is named. The trailing NUL
            // after the envelope must not break parsing.
            foreach (var encoding in new[] { "gzip", "deflate" })
            {
                var zipped = new MemoryStream();
                using (var gzip = new GZipStream(zipped, CompressionMode.Compress))
                    gzip.Write(Encoding.UTF8.GetBytes(Asmx("Ping", "<![CDATA[{\"Value\":true}]]>") + "\0"));
                // The 500 status shows the reply is still parsed, not turned into an error.
                server.Reply = Send(500, zipped.ToArray(), null, "Content-Encoding", encoding);
                // CDATA lets the JSON pass unescaped, and a null request object is accepted.
                Assert.Equal("{\"Value\":true}", await repository.PostAsync("Ping", null, "Ping"));
            }
        }

        [Fact]
        public async Task SoapFaultOrNoServerThrowsAndTheWrapperGivesDefault()
        {
            using var server = new Loopback();
            var repository = new BririnoWebServiceRepository(server.Url);
            server.Reply = Send(500, "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><soap:Fault><faultstring>boom</faultstring></soap:Fault></soap:Body></soap:Envelope>");
            // A fault envelope has no GetStoresResponse, and the raw call is expected to throw
            // NullReferenceException; GetModel swallows it and returns the default, which is null
            // for a list.
            await Assert.ThrowsAsync<NullReferenceException>(() => repository.PostAsync("GetStores", 1, "GetStores"));
            Assert.Null(await BririnoWebService.GetModel<List<Store>>(() => repository.PostAsync("GetStores", 1, "GetStores")));
            // A reply for another method has no GetStoresResponse either.
            server.Reply = Send(200, Asmx("Ping", "1"));
            await Assert.ThrowsAsync<NullReferenceException>(() => repository.PostAsync("GetStores", 1, "GetStores"));
            var nobody = new BririnoWebServiceRepository("http://127.0.0.1:" + Loopback.FreePort() + "/");
            // With nothing listening on the new port, the raw call ends in an XmlException, not a
            // network exception, so callers of the repository must expect that type.
            await Assert.ThrowsAsync<XmlException>(() => nobody.PostAsync("Ping", null, "Ping"));
        }

        [Fact]
        public async Task RestGetSendsTheQueryUnderTheVersionAndReturnsTheBody()
        {
            using var server = new Loopback();
            // The base URI ends in a slash, and GetAsync inserts v1 between it and the relative
            // path.
            var repository = new Rest(server.Url + "api/");
            server.Reply = Send(200, "[101,102]");
            // Query values are form-encoded in the order given: a space becomes a plus sign, and
            // &, = and / are percent-encoded.
            Assert.Equal("[101,102]", await repository.GetAsync("stores/list", new Dictionary<string, string> { ["GroupId"] = "North & South=1", ["Date"] = "12/14/2026" }));
            Assert.Equal("[101,102]", await repository.GetAsync("stores/list"));
            // With no query the URL still ends in a bare question mark.
            Assert.Equal(new[] { "/api/v1/stores/list?GroupId=North+%26+South%3D1&Date=12%2F14%2F2026", "/api/v1/stores/list?" }, server.Received.Select(r => r.Path));
            Assert.All(server.Received, r => Assert.Equal("GET", r.Method));
        }

        [Fact]
        public async Task RestNon200AnswersGiveTheBodyOrAnErrorJson()
        {
            using var server = new Loopback();
            var repository = new Rest(server.Url + "api/");
            // Each row gives status, body, reason phrase and the string both GET and POST must
            // return. A non-empty body comes back as it is. An empty body gives an error JSON: for
            // 404 its message is the reason phrase, and for 401 and 500 it is a fixed text. An
            // empty 404 with an empty reason gives null.
            var answers = new (int Status, string Body, string Reason, string Expected)[]
            {
                (404, "{\"Message\":\"gone\"}", null, "{\"Message\":\"gone\"}"),
                (404, "", null, "{\"Success\": false, \"Message\": \"Not Found\"}"),
                (401, "", "", "{\"Success\": false, \"Message\": \"Unauthorized\"}"),
                (500, "", "", "{\"Success\": false, \"Message\": \"Server Error\"}"),
                (404, "", "", null),
            };
            foreach (var answer in answers)
            {
                server.Reply = Send(answer.Status, answer.Body, answer.Reason);
                Assert.Equal(answer.Expected, await repository.GetAsync("stores/list"));
                Assert.Equal(answer.Expected, await repository.PostAsync("stores/list", new { StoreId = 101 }));
            }
            // Only the 401 row reaches the hook, once for GET and once for POST, and the hook gets
            // the relative path, not the full URL.
            Assert.Equal(new[] { "stores/list", "stores/list" }, repository.Unauthorized);
            var nobody = new Rest("http://127.0.0.1:" + Loopback.FreePort() + "/");
            // An unreachable server is also answered with an error JSON rather than an exception.
            Assert.StartsWith("{\"Success\": false, \"Message\": \"", await nobody.GetAsync("stores/list"));
        }

        [Fact]
        public async Task RestBytesComeWithTheAttachmentNameOrNull()
        {
            using var server = new Loopback();
            var repository = new Rest(server.Url + "api/");
            var query = new Dictionary<string, string> { ["Report"] = "P&L 101" };
            server.Reply = Send(200, new byte[] { 1, 2, 3 }, null, "Content-Disposition", "attachment; filename=report.pdf");
            // Each byte call returns a pair: the file name taken from Content-Disposition, and the
            // body bytes.
            var got = await repository.GetByteAsync("reports/pdf", query);
            var posted = await repository.PostByteAsync("reports/pdf", new { StoreId = 101, Name = (string)null, Page = 0 });
            foreach (var file in new[] { got, posted })
                Assert.Equal(("report.pdf", "1,2,3"), (file.Item1, string.Join(",", file.Item2)));
            Assert.Equal(("GET", "/api/v1/reports/pdf?Report=P%26L+101"), (server.Received[0].Method, server.Received[0].Path));
            // POST sends JSON with a UTF-8 content type to the versioned path, with no query
            // string.
            Assert.Equal(("POST", "/api/v1/reports/pdf", "application/json; charset=utf-8"), (server.Received[1].Method, server.Received[1].Path, server.Received[1].Headers["Content-Type"]));
            // Nulls and zeros are left out of the body.
            Assert.Equal("{\"StoreId\":101}", Encoding.UTF8.GetString(server.Received[1].Body));

            // A non-200 answer keeps the name but gives no bytes.
            server.Reply = Send(404, "missing", null, "Content-Disposition", "attachment; filename=report.pdf");
            // A null body is accepted by PostByteAsync.
            foreach (var file in new[] { await repository.GetByteAsync("reports/pdf", query), await repository.PostByteAsync("reports/pdf", null) })
                Assert.Equal(("report.pdf", true), (file.Item1, file.Item2 == null));
            // No Content-Disposition gives the bytes with no name; no query at all gives null.
            server.Reply = Send(200, new byte[] { 1 });
            // A bare number is accepted as the POST body.
            foreach (var file in new[] { await repository.GetByteAsync("reports/pdf", query), await repository.PostByteAsync("reports/pdf", 101) })
                Assert.Equal((null, "1"), (file.Item1, string.Join(",", file.Item2)));
            // Counting requests before and after shows that a null query returns null without
            // sending anything.
            var requests = server.Received.Count;
            Assert.Null(await repository.GetByteAsync("reports/pdf", null));
            Assert.Equal(requests, server.Received.Count);
        }

        [Fact]
        public async Task OnlineWrappersDeserializeTransformAndSwallowFailures()
        {
            using var server = new Loopback();
            var rest = new Rest(server.Url + "api/");
            var soap = new BririnoWebServiceRepository(server.Url);
            // Counts how often the task-only overloads run their delegate; each wrapper must run
            // it exactly once.
            int runs = 0;

            server.Reply = Send(200, "{\"StoreId\":101,\"Name\":\"North\"}");
            // Fetches with the first delegate, deserializes the text into Store and passes the
            // model to the transformer made by the second delegate.
            Assert.Equal("North", await RestService.GetTransformedModel<Store, string, NameOf>(() => rest.GetAsync("stores/101"), () => new NameOf()));
            server.Reply = Send(401, "");
            // The error JSON comes back as a model; the transformer also runs on a failed fetch.
            var rev = await RestService.GetModel<Rev>(() => rest.GetAsync("stores/101"));
            Assert.Equal((false, "Unauthorized"), (rev.Success, rev.Message));
            // Text that is not JSON gives a null model, so the transformer returns its fallback.
            Assert.Equal("no store", await RestService.GetTransformedModel<Store, string, NameOf>(() => Task.FromResult("not json"), () => new NameOf()));
            // An exception thrown by the fetch delegate itself is swallowed and gives null.
            Assert.Null(await RestService.GetModel<Store>(() => throw new WebException()));
            // The result of the task is passed through unchanged.
            Assert.Equal(7, await RestService.RunNetworkTaskAsync(() => Task.FromResult(7)));
            await RestService.RunNetworkTaskAsync(() => { runs++; return Task.CompletedTask; });

            server.Reply = Send(200, Asmx("GetStore", "{&quot;StoreId&quot;:101,&quot;Name&quot;:&quot;North&quot;}"));
            Assert.Equal("North", await BririnoWebService.GetTransformedModel<Store, string, NameOf>(() => soap.PostAsync("GetStore", 101, "GetStore"), () => new NameOf()));
            // On the SOAP side GetModel parses the JSON taken from the Result element.
            Assert.Equal(101, (await BririnoWebService.GetModel<Store>(() => soap.PostAsync("GetStore", 101, "GetStore"))).StoreId);
            server.Reply = Send(500, "");
            // An empty 500 reply cannot be parsed; the wrapper swallows that failure and still
            // calls the transformer with null.
            Assert.Equal("no store", await BririnoWebService.GetTransformedModel<Store, string, NameOf>(() => soap.PostAsync("GetStore", 101, "GetStore"), () => new NameOf()));
            Assert.Equal(7, await BririnoWebService.RunNetworkTaskAsync(() => Task.FromResult(7)));
            await BririnoWebService.RunNetworkTaskAsync(() => { runs++; return Task.CompletedTask; });
            Assert.Equal(2, runs);
        }

        [Fact]
        public void HeadersManagerGivesUnixSecondsAndBase64HmacSha256()
        {
            var before = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // The stamp must fall between two clock readings taken in Unix seconds around the
            // call.
            Assert.InRange(HeadersManager.GetTimeStamp(), before, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            // RFC 4231 test case 2.
            Assert.Equal("W9zBRr9gdU5qBCQmCJV1x1oAPwidJzmDnexYuWTsOEM=", HeadersManager.CreateSignatureHash("what do ya want for nothing?", "Jefe"));
        }

        /// <summary>
        /// Has one property of each kind the reflection helpers treat differently: one with a
        /// DefaultValue, a plain value type, a nullable and a string. Its only constructor takes a
        /// parameter.
        /// </summary>
        class Sample
        {
            [DefaultValue(5)] public int Count { get; set; }
            public long Total { get; set; }
            public int? Maybe { get; set; }
            public string Name { get; set; }
            public Sample(int count) { }
        }

        [Fact]
        public void ReflectionHelperConvertsValuesAndDescribesTypes()
        {
            // GetValue converts text to the given type: null gives the type's default (0, null,
            // 0M), "1" and "True" become true, and text it cannot convert, such as yes or abc,
            // gives null instead of throwing.
            Assert.Equal(new object[] { 0, null, 12, true, true, null, null, 0M },
                new[] { typeof(int).GetValue(null), typeof(int?).GetValue(null), typeof(int?).GetValue("12"), typeof(bool).GetValue("1"),
                    typeof(bool).GetValue("True"), typeof(bool).GetValue("yes"), typeof(int).GetValue("abc"), typeof(decimal).GetValue(null) });
            var props = typeof(Sample).GetProperties();
            // GetDefaultValue prefers the DefaultValue attribute (5), and otherwise uses the
            // type's default: 0L for long, null for int? and for string.
            Assert.Equal(new object[] { 5, 0L, null, null }, props.Select(p => p.GetDefaultValue()));
            Assert.Equal(typeof(int), typeof(int?).GetUnderlyingType());
            Assert.Equal(typeof(string), typeof(string).GetUnderlyingType());
            // Only a constructor without parameters counts as a default one.
            Assert.Equal((false, true, false), (typeof(Sample).HasDefaultConstructor(), typeof(int).HasDefaultConstructor(), typeof(IDisposable).HasDefaultConstructor()));
            // With a null second argument no constructor of Sample is found.
            Assert.Null(ReflectionHelper.GetConstructor(typeof(Sample).GetTypeInfo(), null));
            // Both a generic list and an array count as collections.
            Assert.Equal((true, true, false), (typeof(List<int>).IsCollection(), typeof(int[]).IsCollection(), typeof(int).IsCollection()));
            Assert.IsType<DefaultValueAttribute>(new Sample(0).GetAttributes("Count").Single());
            // An unknown property name gives null, not an empty sequence.
            Assert.Null(new Sample(0).GetAttributes("None"));

            // Names match ignoring case; int is not copied to int?.
            var sample = new Sample(0);
            ReflectionHelper.FillPropertyValuesFrom(new { name = "North", Maybe = 3, Count = 7 }, sample);
            Assert.Equal(("North", null, 7), (sample.Name, sample.Maybe, sample.Count));
            // When the outer object lacks the property, the lookup searches its nested objects.
            Assert.Equal(5M, ReflectionHelper.GetNestedPropertyValue(new { Id = 1, Inner = new { Sales = 5M } }, "Sales"));
            // A null inner object ends the search with null rather than an exception.
            Assert.Null(ReflectionHelper.GetNestedPropertyValue(new { Id = 1, Inner = (object)null }, "Sales"));
            // A member that is not searched into, such as a DateTimeOffset, also gives null.
            Assert.Null(ReflectionHelper.GetNestedPropertyValue(new { Id = 1, Day = new DateTimeOffset(2026, 12, 14, 0, 0, 0, TimeSpan.Zero) }, "Sales"));
        }

        [Fact]
        public void AlphaNumAllowsOnlyLettersDigitsSpaceApostropheHyphenAndDot()
        {
            var alphaNum = new AlphaNumValidation();
            Assert.True(alphaNum.IsValid("O'Neil-Jr. 2"));
            // Any other punctuation fails, and so does the empty string.
            Assert.All(new[] { "a+b", "a,b", "(a)", "a*b", "" }, text => Assert.False(alphaNum.IsValid(text)));
        }
    }
}
