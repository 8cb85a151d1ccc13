using System;
using Plugin.Connectivity;
using System.Net;
using System.Threading.Tasks;
using Utilities;
using Newtonsoft.Json;

namespace DataService
{
    /// <summary>
    /// Same static wrappers as BririnoWebService; the Repository property is not used by them.
    /// </summary>
    public class RestService
    {
        public RestServiceRepository Repository { get; set; }

        public RestService(RestServiceRepository repository)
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
            // Offline, the transformer is skipped and default(PM) is returned.
            if (CrossConnectivity.Current.IsConnected)
            {
                M model = await TryGetModelFromApi<M>(networkTask);
                // Transform also receives default(M) when the request or deserialization failed,
                // so it must handle that value.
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
            // No connectivity check here; an offline failure still comes back as default(M).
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

            // Offline result is default(T), which callers cannot tell apart from a real result.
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
                string json = await networkTask();
                // Error JSON built by RestServiceRepository, such as {"Success": false, ...},
                // deserializes into M too, so callers read Success or Message to detect failure.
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
                // All exceptions end here as default(M); none propagate.
                return default(M);
            }
        }
    }
}
