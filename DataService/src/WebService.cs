/*
 * Runs a caller-supplied network call and turns its JSON into a model. The call is skipped when
 * CrossConnectivity reports no connection. Default values are returned instead of exceptions when
 * offline or when the call or the parsing fails.
 */
using System;
using Plugin.Connectivity;
using System.Threading.Tasks;
using Utilities;
using Newtonsoft.Json;

namespace DataService
{
    public static class WebService
    {
        public static async Task<PM> GetTransformedModel<M, PM, T>(Func<Task<string>> networkTask, Func<T> transformer) where T:ModelTransformer<M,PM>
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // A failed call yields default(M) and the transformer still runs on it, so
                // Transform has to accept null for reference types.
                M model = await TryGetModelFromApi<M>(networkTask);
                return transformer().Transform(model);
            }

            return default(PM);
        }

        /// <summary>
        /// Does not check connectivity; an offline failure still ends as default(M) through the
        /// catch.
        /// </summary>
        public static async Task<M> GetModel<M>(Func<Task<string>> networkTask)
        {
            return await TryGetModelFromApi<M>(networkTask);
        }

        public static async Task RunNetworkTaskAsync(Func<Task> networkTask)
        {
            if (CrossConnectivity.Current.IsConnected)
            { 
                await networkTask();
            }            
        }

        public static async Task<T> RunNetworkTaskAsync<T>(Func<Task<T>> networkTask)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                return await networkTask();
            }

            return default(T);
        }

        private static async Task<M> TryGetModelFromApi<M>(Func<Task<string>> networkTask)
        {
            try
            {
                string json = await networkTask();
                // Any exception, from the request or from malformed JSON, gives default(M).
                return JsonConvert.DeserializeObject<M>(json);
            }
            catch (Exception)
            {
                return default(M);
            }
        }        
    }
}
