/*
 * Drives the app through AppSession, a scripted session that renders each screen as text, to check
 * login, remembered credentials, home tiles, logout and the Drive check. Each test starts a fresh
 * session and logs in with the owner or manager account that AppSession supplies. It then asserts
 * on the rendered text through Shows, whose returned text is used for further checks.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace Enterprise.Tests
{
    public class LoginTests
    {
        [Fact]
        public void WrongPasswordShowsTheIncorrectLabelAndNoAlert()
        {
            using var session = new AppSession();
            Assert.DoesNotContain("Email/Password is incorrect", session.Text);
            // A wrong password stays on the login screen with the incorrect label and raises no
            // alert dialog.
            session.Login(AppSession.Owner, "wrong");
            var text = session.Shows("=== Login ===", "Email/Password is incorrect");
            Assert.DoesNotContain("ALERT", text);
        }

        [Fact]
        public void ALoginAnsweredWithAWebPageShowsAnErrorAndCanBeTriedAgain()
        {
            using var session = new AppSession();
            // The real API address is saved so it can be restored once the portal test is done.
            var api = Environment.GetEnvironmentVariable("ENTERPRISE_API_URL");
            // A network that answers every request with its own sign-in page, as some Wi-Fi does.
            var portal = WebApplication.Create();
            portal.Urls.Add("http://127.0.0.1:0");
            portal.MapFallback(() => Results.Content("<html>Sign in to this Wi-Fi</html>", "text/html"));
            portal.StartAsync().GetAwaiter().GetResult();
            // With the API variable pointing at the portal, the login receives HTML where JSON is
            // expected.
            Environment.SetEnvironmentVariable("ENTERPRISE_API_URL", portal.Urls.First() + "/api/");
            session.Login(AppSession.Owner, AppSession.OwnerPassword);
            session.Shows("=== Login ===", "ALERT Error");
            // The portal is stopped before the retry, so the second login must reach the restored
            // real API.
            portal.StopAsync().GetAwaiter().GetResult();

            Environment.SetEnvironmentVariable("ENTERPRISE_API_URL", api);
            // Closing the alert and tapping Login again must succeed, which shows the failed
            // attempt left no broken state.
            session.Screen.Tap("(OK)");
            session.Screen.Tap("(Login)");
            session.Shows("=== Home ===", "Pat Lee");
        }

        [Fact]
        public void RememberedLoginOpensHomeAndLogsInByItselfNextTime()
        {
            using var session = new AppSession();
            session.Login(AppSession.Owner, AppSession.OwnerPassword);
            session.Shows("=== Home ===", "Pat Lee");
            // The stored login is kept in encoded form in credentials.json, in the session's data
            // folder.
            Assert.Contains("b3jyAPTERHyydWWeIW8et583v7sdBFGyDaE=", File.ReadAllText(Path.Combine(session.DataFolder, "credentials.json")));

            // After a restart the saved credentials log in with no input, and going back shows the
            // login screen with the email filled in.
            session.Restart();
            session.Shows("=== Home ===", "Pat Lee");
            session.Screen.Back();
            session.Shows("=== Login ===", "Email: owner@example.com");
        }

        [Fact]
        public void LoginWithoutRememberDeletesStoredCredentials()
        {
            using var session = new AppSession();
            // A stale credentials file is written first so the test can see that it is removed.
            File.WriteAllText(Path.Combine(session.DataFolder, "credentials.json"), "{}");
            session.Login(AppSession.Owner, AppSession.OwnerPassword, remember: false);
            session.Shows("=== Home ===");
            Assert.False(File.Exists(Path.Combine(session.DataFolder, "credentials.json")));
        }

        [Fact]
        public void HomeShowsNameDateAndTilesByTheUsersFlags()
        {
            using var session = new AppSession();
            session.Login(AppSession.Manager, AppSession.ManagerPassword);
            // Home shows the user's name and today's date in the format built here.
            var text = session.Shows("Sam Ortiz", System.DateTime.Now.ToString("ddd MMM d, yyyy"));
            // This user lacks the payroll and inventory flags, so those tiles render disabled
            // while dashboard and reports stay enabled.
            Assert.Contains("] Payroll [disabled]", text);
            Assert.Contains("] Inventory [disabled]", text);
            Assert.DoesNotContain("Dashboard [disabled]", text);
            Assert.DoesNotContain("Reports [disabled]", text);
        }

        [Fact]
        public void LogoutReturnsToLoginAndClearsTheService()
        {
            using var session = new AppSession();
            session.Login(AppSession.Owner, AppSession.OwnerPassword);
            // App.Service is static and holds the signed-in service; logout must set it back to
            // null.
            Assert.NotNull(App.Service);
            session.Screen.Tap("(Logout)");
            session.Shows("=== Login ===");
            Assert.Null(App.Service);
        }

        [Fact]
        public void DriveIsRefusedWithoutADriverLicence()
        {
            using var session = new AppSession();
            session.Login(AppSession.Owner, AppSession.OwnerPassword);
            session.Screen.Tap("Drive");
            // Drive is refused with an alert over Home, and OK dismisses it.
            session.Shows("ALERT Error: You are not subscribed to Drive.", "=== Home ===");
            session.Screen.Tap("(OK)");
            Assert.DoesNotContain("ALERT", session.Text);
        }
    }
}
