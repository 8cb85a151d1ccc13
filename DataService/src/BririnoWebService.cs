using System;
using Plugin.Connectivity;
using System.Net;
using System.Threading.Tasks;
using Utilities;
using Newtonsoft.Json;

namespace DataService
{
    /// <summary>
    /// Static helpers that check connectivity, run a network call and deserialize its JSON; none of
    /// them rethrows, so failure reaches callers as a default value.
    /// </summary>
    public class BririnoWebService
    {      
        public BririnoWebServiceRepository Repository { get; set; }

        public BririnoWebService(BririnoWebServiceRepository repository)
        {
            Repository = repository;
        }
        /// <summary>
        /// This is a wrapper for try calls for api requests
        /// </summary>
        /// <param name="networkTask"></param>
        /// <param name="transformer"></param>
        public static async Task<PM> GetTransformedModel<M, PM, T>(Func<Task<string>> networkTask, Func<T> transformer) where T : ModelTransformer<M, PM>
        {
            // Offline, the transformer is never created and the caller gets default(PM), the same
            // result as a failed call.
            if (CrossConnectivity.Current.IsConnected)
            {
                M model = await TryGetModelFromApi<M>(networkTask);
                // The transformer runs even when the fetch failed, so Transform must accept a
                // default M, such as null for reference types.
                return transformer().Transform(model);
            }

            return default(PM);
        }

        /// <summary>
        /// This is a wrapper for try calls for api requests
        /// </summary>
        /// <param name="networkTask"></param>
        public static async Task<M> GetModel<M>(Func<Task<string>> networkTask)
        {
            // Unlike the other wrappers this skips the connectivity check; offline, the call fails
            // inside TryGetModelFromApi and yields default(M).
            return await TryGetModelFromApi<M>(networkTask);
        }

        /// <summary>
        /// This is a wrapper for calls that are void
        /// </summary>
        /// <param name="networkTask"></param>
        public static async Task RunNetworkTaskAsync(Func<Task> networkTask)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                await networkTask();
            }
        }

        /// <summary>
        /// This is a wrapper for calls that return a value
        /// </summary>
        /// <param name="networkTask"></param>
        public static async Task<T> RunNetworkTaskAsync<T>(Func<Task<T>> networkTask)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                return await networkTask();
            }

            // Offline returns default(T), which callers cannot tell apart from a real default
            // result.
            return default(T);
        }

        /// <summary>
        /// This method wraps a request to the API in a try catch returning a model
        /// </summary>
        /// <param name="networkTask"></param>
        private static async Task<M> TryGetModelFromApi<M>(Func<Task<string>> networkTask)
        {
            try
            {
                // An empty or whitespace string from the task deserializes to default(M) without
                // throwing.
                string json = await networkTask();
                return JsonConvert.DeserializeObject<M>(json);
            }
            catch (OperationCanceledException)
            {
                return default(M);
            }
            catch (WebException)
            {
                return default(M);
            }
            catch (Exception)
            {
                // Every exception, including JSON parse errors, is swallowed here, so all failures
                // look alike to the caller.
                return default(M);
            }
        }
    }
}
