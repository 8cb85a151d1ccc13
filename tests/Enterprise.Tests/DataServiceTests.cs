/*
 * Checks that the network wrappers do nothing while offline. The shared CrossConnectivity.Current
 * is swapped for a stub that reports no connection. Each wrapper must return its default without
 * invoking the request, while GetModel still invokes it. The original connectivity is restored
 * afterwards.
 */
using System.Threading.Tasks;
using DataService;
using Plugin.Connectivity;
using Utilities;
using Xunit;

namespace Enterprise.Tests
{
    public class DataServiceTests
    {
        /// <summary>
        /// A stub whose IsConnected is always false.
        /// </summary>
        class Offline : Connectivity
        {
            public override bool IsConnected => false;
        }

        /// <summary>
        /// An identity transformer, so a wrapper's result depends only on whether it calls through.
        /// </summary>
        class Echo : ModelTransformer<string, string>
        {
            public override string Transform(string model) => model;
        }

        [Fact]
        public async Task OfflineWrappersGiveDefaultAndMakeNoCall()
        {
            var online = CrossConnectivity.Current;
            // CrossConnectivity.Current is process-wide, so the finally block must restore it for
            // other tests.
            CrossConnectivity.Current = new Offline();
            try
            {
                int calls = 0;
                // Counts invocations. The returned text is a JSON string literal, so GetModel
                // yields x without the quotes.
                Task<string> call() { calls++; return Task.FromResult("\"x\""); }
                Assert.Null(await WebService.GetTransformedModel<string, string, Echo>(call, () => new Echo()));
                Assert.Null(await RestService.GetTransformedModel<string, string, Echo>(call, () => new Echo()));
                Assert.Null(await BririnoWebService.GetTransformedModel<string, string, Echo>(call, () => new Echo()));
                Assert.Null(await WebService.RunNetworkTaskAsync(call));
                // The cast to Func<Task> selects the overload that returns no value; the
                // Task<string> from call still counts as a Task.
                await WebService.RunNetworkTaskAsync((System.Func<Task>)(() => call()));
                Assert.Equal(0, calls);
                // GetModel is not gated on connectivity.
                Assert.Equal("x", await WebService.GetModel<string>(call));
                Assert.Equal(1, calls);
            }
            finally
            {
                CrossConnectivity.Current = online;
            }
        }
    }
}
