/*
 * Provides Settings helpers and tests for KPI order, visibility and the small-order threshold. The
 * helpers find a KPI row by its "[n] row: name" line in the session text and reach its switch, Up
 * and Down controls at n+1, n+2 and n+3, so they depend on that control order. Saved order and
 * visibility change the dashboard's columns, and the threshold renames the small-order KPI; both
 * outlast a restart. The renamed KPI constant lives in process memory, so ResetKpiName must run
 * after each test and before each restart.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Enterprise.Utils;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Steps on the Settings page: each KPI row is followed by its switch, Up and Down buttons
    /// (and, for the small-order row, the amount entry).
    /// </summary>
    static class Settings
    {
        static int Row(AppSession session, string name)
        {
            // Multiline anchors the name at a line end, allowing a trailing \r, so "Labor" does
            // not match "Labor %"; a missing row leaves the group empty and int.Parse throws.
            return int.Parse(Regex.Match(session.Text, @"\[(\d+)\] row: " + Regex.Escape(name) + @"\r?$", RegexOptions.Multiline).Groups[1].Value);
        }

        public static void SwitchOff(AppSession session, string name) => session.Screen.Type(Row(session, name) + 1, "off");

        public static void Up(AppSession session, string name) => session.Screen.Tap(Row(session, name) + 2);

        public static void Down(AppSession session, string name) => session.Screen.Tap(Row(session, name) + 3);

        /// <summary>Saves and answers the "Saved" alert.</summary>
        public static void Save(AppSession session)
        {
            session.Screen.Tap("(Save)");
            session.Shows("ALERT Saved: Key performance indicator order has been saved");
            session.Screen.Tap("(OK)");
        }

        /// <summary>From Home: opens Settings, types the small-order threshold and saves.</summary>
        public static void SaveThreshold(AppSession session, string amount)
        {
            session.Screen.Tap("Settings");
            session.Screen.Type("Order amount", amount);
            Save(session);
        }

        /// <summary>The rows' names, top to bottom.</summary>
        public static string[] Rows(string text)
        {
            // The lazy capture up to the line end keeps a trailing \r out of the names.
            return Regex.Matches(text, @"\] row: (.+?)\r?$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
        }

        /// <summary>
        /// Saving renames the small-order KPI for the whole process; a new process starts with its
        /// first name again, as the next session here must.
        /// </summary>
        public static void ResetKpiName() => Constants.KPI.OrdMaxCnt = App.SettingsOrderAndName["OrdMaxAmtOrder"];
    }

    public class SettingsTests : IDisposable
    {
        public void Dispose() => Settings.ResetKpiName();

        [Fact]
        public void SavedSettingsOrderAndHideTheDashboardColumns()
        {
            using var session = new AppSession();
            session.Login(AppSession.Owner, AppSession.OwnerPassword);
            session.Screen.Tap("Settings");
            Settings.Up(session, "Net Sales");
            Settings.SwitchOff(session, "Labor %");
            session.Screen.Type("Order amount", "3");
            Settings.Save(session);
            // Up moved Net Sales above Labor %; a switched-off row still appears on Settings.
            Assert.Equal(new[] { "Corp Id", "Net Sales", "Labor %" }, Settings.Rows(session.Text).Take(3));

            session.Screen.Back();
            session.Screen.Tap("Dashboard");
            Dashboard.ChooseDates(session, "12/14/2026", "12/14/2026");
            session.Screen.Tap("(Show All Stores)");
            var text = session.Text;
            // The switched-off Labor % leaves the dashboard headers, and the threshold of 3 names
            // its column "Ords < $3.00".
            Assert.Equal(new[] { "Corp Id", "Net Sales", "Clocked In", "Voids $", "Remvd $", "Ords < $3.00", "Open Orders" }, Dashboard.Headers(text).Take(7));
            Assert.DoesNotContain("Labor %", Dashboard.Headers(text));
            // Downtown's one order below $3.00 is the $2.37 soft drink.
            Assert.Equal(("$114.66", "1"), (Dashboard.Row(text, "Downtown")["Net Sales"], Dashboard.Row(text, "Downtown")["Ords < $3.00"]));
        }

        [Fact]
        public void SettingsLeaveOutTheRowsTheUsersFlagsHide()
        {
            using var session = new AppSession();
            session.Login(AppSession.Manager, AppSession.ManagerPassword);
            session.Screen.Tap("Settings");
            var rows = Settings.Rows(session.Text);
            Assert.Contains("Labor %", rows);
            // Rows matches whole names, so "Labor %" and "Labor" are separate rows here.
            Assert.DoesNotContain("Labor", rows);
            Assert.DoesNotContain("Weather", rows);
            Assert.Equal(23, rows.Length);
        }

        [Fact]
        public void SavedSettingsAndThresholdOutlastARestart()
        {
            using var session = new AppSession();
            session.Login(AppSession.Owner, AppSession.OwnerPassword);
            session.Screen.Tap("Settings");
            Settings.Down(session, "Corp Id");
            session.Screen.Type("Order amount", "");
            session.Screen.Tap("(Save)");
            // An empty amount is refused with an error alert, so the save that follows is the one
            // the restart reads back.
            session.Shows("ALERT Error: Order amount must be a number");
            session.Screen.Tap("(OK)");
            session.Screen.Type("Order amount", "3");
            Settings.Save(session);

            // Reset before Restart: the restarted app runs in this same process and would
            // otherwise start from the renamed KPI.
            Settings.ResetKpiName();
            session.Restart();
            session.Shows("=== Home ===");
            session.Screen.Tap("Settings");
            var text = session.Shows("Order amount: 3");
            // Down moved Corp Id below Labor %, and that order is read back after the restart.
            Assert.Equal(new[] { "Labor %", "Corp Id", "Net Sales" }, Settings.Rows(text).Take(3));
            Assert.Contains("Ords < $3.00", Settings.Rows(text));
        }

        [Fact]
        public void TheSmallOrderRowSwitchesOffOnceItsThresholdIsAboveOne()
        {
            using var session = new AppSession();
            session.Login(AppSession.Owner, AppSession.OwnerPassword);
            Settings.SaveThreshold(session, "10");
            session.Screen.Back();
            Dashboard.TapAgain(session, "Settings");
            // At a threshold of 10 the row is named "Ords < $10.00", so it is found by that name.
            Settings.SwitchOff(session, "Ords < $10.00");
            Settings.Save(session);

            session.Screen.Back();
            session.Screen.Tap("Dashboard");
            session.Screen.Tap("(Show All Stores)");
            var headers = Dashboard.Headers(session.Shows("Total Net Sales"));
            Assert.Contains("Net Sales", headers);
            Assert.DoesNotContain("Ords < $10.00", headers);

            Settings.ResetKpiName();
            session.Restart();
            session.Shows("=== Home ===");
            session.Screen.Tap("Settings");
            // The switch line must directly follow the row line, so both the off state and the
            // threshold came back from storage.
            Assert.Matches(@"row: Ords < \$10\.00\r?\n\s*\[\d+\] switch: off", session.Shows("Order amount: 10"));
        }
    }
}
