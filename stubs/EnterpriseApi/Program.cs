// Stand-in for the app's REST backend server, which can't be had: a small working replacement,
// bound to 127.0.0.1 only (port: ENTERPRISE_API_PORT, default 5080). It serves the endpoints the
// app posts to at /api/v1/..., and every answer is computed from data.json and the request.

using System;
using Microsoft.Extensions.Hosting;

namespace EnterpriseApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = Environment.GetEnvironmentVariable("ENTERPRISE_API_PORT");
            if (string.IsNullOrWhiteSpace(port))
            {
                port = "5080";
            }

            var app = ApiServer.Start("http://127.0.0.1:" + port);
            Console.WriteLine("Listening on " + string.Join(", ", app.Urls) + " (API base: http://127.0.0.1:" + port + "/api/)");
            app.WaitForShutdown();
        }
    }
}
