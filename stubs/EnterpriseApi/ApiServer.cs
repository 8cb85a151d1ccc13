// Part of the backend stand-in (see Program.cs): a small working replacement for the app's REST server.
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Logging;

namespace EnterpriseApi
{
    /// <summary>
    /// Starts the stand-in; used by Program and by tests.
    /// </summary>
    public static class ApiServer
    {
        /// <summary>
        /// Builds the app with fresh state from the data.json beside this assembly, binds it to
        /// url only (e.g. "http://127.0.0.1:0" for a free port; the bound address is then in
        /// app.Urls), starts it and returns it. Stop it with StopAsync or DisposeAsync.
        /// </summary>
        public static WebApplication Start(string url)
        {
            var directory = Path.GetDirectoryName(typeof(ApiServer).Assembly.Location);
            var data = ApiData.Load(Path.Combine(directory, "data.json"));

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = directory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            app.Urls.Clear();
            app.Urls.Add(url);

            MapEndpoints(app, data);

            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>
        /// Every endpoint group registers its routes here, one line each.
        /// </summary>
        static void MapEndpoints(WebApplication app, ApiData data)
        {
            Login.Map(app, data);
            Mailbox.Map(app, data);
            Delivery.Map(app, data);
            Reports.Map(app, data);
            Payroll.Map(app, data);
            Inventory.Map(app, data);
            Sales.Map(app, data);
        }
    }
}
