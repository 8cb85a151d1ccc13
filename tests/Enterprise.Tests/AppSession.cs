using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Phone;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The app on the phone stand-in, pointed at a fresh backend stand-in on a free loopback
    /// port, with its files in a new temporary folder.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public const string Owner = "owner@example.com", OwnerPassword = "owner123";
        public const string Manager = "manager@example.com", ManagerPassword = "manager123";

        readonly WebApplication server;
        public string DataFolder { get; }
        public Screen Screen { get; private set; }

        public AppSession(string dataFolder = null)
        {
            server = EnterpriseApi.ApiServer.Start("http://127.0.0.1:0");
            Environment.SetEnvironmentVariable("ENTERPRISE_API_URL", server.Urls.First() + "/api/");
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "enterprise-test-" + Guid.NewGuid().ToString("N"));
            Screen = Program.Start(DataFolder);
        }

        /// <summary>Starts the app again on the same phone, as a user reopening it.</summary>
        public void Restart()
        {
            Screen = Program.Start(DataFolder);
        }

        public string Text => Screen.Render();

        public void Login(string email, string password, bool remember = true)
        {
            Screen.Type("Email", email);
            Screen.Type("Password", password);
            if (!remember) Screen.Type("switch", "off");
            Screen.Tap("(Login)");
        }

        /// <summary>
        /// Asserts the screen shows every one of texts, waiting up to 10 s for them, as a user
        /// waits for a slow answer.
        /// </summary>
        public string Shows(params string[] texts)
        {
            var text = Text;
            for (int i = 0; i < 100 && !texts.All(text.Contains); i++)
            {
                System.Threading.Thread.Sleep(100);
                text = Text;
            }
            foreach (var expected in texts) Assert.Contains(expected, text);
            return text;
        }

        public void Dispose()
        {
            Screen.Settle();
            server.StopAsync().GetAwaiter().GetResult();
        }
    }
}
