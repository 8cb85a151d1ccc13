using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Enterprise.Services;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Steps shared by the dashboard, order and settings tests. Expected figures come from
    /// data.json by hand: net sales of a store and day are the order set's items + options +
    /// coupons + adjustments, voids left out (e.g. set C = $75.38, set B = $104.93).
    /// </summary>
    static class Dashboard
    {
        /// <summary>Logs in and opens the dashboard from Home.</summary>
        public static AppSession Open(string email = AppSession.Owner, string password = AppSession.OwnerPassword)
        {
            var session = new AppSession();
            session.Login(email, password);
            session.Screen.Tap("Dashboard");
            return session;
        }

        /// <summary>Types the dates (MM/dd/yyyy) into the date bar and taps Go.</summary>
        public static void ChooseDates(AppSession session, string start, string end)
        {
            var dates = Regex.Matches(session.Text, @"\[(\d+)\] date:").Select(m => int.Parse(m.Groups[1].Value)).ToList();
            session.Screen.Type(dates[0], start);
            session.Screen.Type(dates[1], end);
            session.Screen.Tap("(Go)");
        }

        /// <summary>Logs in, opens the dashboard on start..end and shows all stores.</summary>
        public static AppSession OpenAllStores(string start, string end)
        {
            var session = Open();
            ChooseDates(session, start, end);
            session.Screen.Tap("(Show All Stores)");
            return session;
        }

        /// <summary>
        /// Taps a button the view model made with ButtonHelper once more: such a button takes a
        /// new tap only 0.7 s after its last one, as against a double tap.
        /// </summary>
        public static void TapAgain(AppSession session, string text)
        {
            Thread.Sleep(800);
            session.Screen.Tap(text);
        }

        /// <summary>The column headers: the tappable labels right above the first store row.</summary>
        public static List<string> Headers(string text)
        {
            var lines = text.Split(Environment.NewLine).ToList();
            var headers = new List<string>();
            for (int i = lines.FindIndex(l => l.Contains("] row: ")) - 1; i >= 0 && Regex.IsMatch(lines[i], @"^\[\d+\] [^(]"); i--)
            {
                headers.Insert(0, Regex.Replace(lines[i], @"^\[\d+\] ", ""));
            }
            return headers;
        }

        /// <summary>
        /// A store's row as header → value. The Weather cell is an image, which the phone does
        /// not print, so that column is left out.
        /// </summary>
        public static Dictionary<string, string> Row(string text, string storeName)
        {
            var cells = text.Split(Environment.NewLine).Single(l => l.Contains("] row: " + storeName + " | ")).Split(" | ").Skip(1);
            return Headers(text).Where(h => h != "Weather").Zip(cells).ToDictionary(p => p.First, p => p.Second);
        }

        /// <summary>The store names of the rows, top to bottom.</summary>
        public static List<string> RowNames(string text)
        {
            return Regex.Matches(text, @"\] row: ([^|\r\n]+?)( \||\r?$)", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
        }
    }

    public class DashboardTests
    {
        static readonly string[] DefaultColumns =
        {
            "Corp Id", "Labor %", "Net Sales", "Clocked In", "Voids $", "Remvd $", "Ords < Max", "Open Orders", "Over/Short",
            "Payouts", "Chk Avg", "Prev Wk Day %", "Same Wk LY %", "Weather", "Labor", "Voids #", "Comps $", "GC Sold #",
            "GC Sold $", "Ord Cnt", "Remvd Payments", "Prev Wk Day", "Remvd Itm #", "Remvd Itm $", "Same Wk LY"
        };

        [Fact]
        public void DashboardShowsTheEnabledSettingsAsColumnsAndTheTotal()
        {
            // The manager sees no groups and may not see Labor or Weather.
            using var session = Dashboard.Open(AppSession.Manager, AppSession.ManagerPassword);
            Dashboard.ChooseDates(session, "12/09/2026", "12/09/2026");
            var text = session.Shows("Total Net Sales | $230.31");
            Assert.Equal(DefaultColumns.Where(c => c != "Labor" && c != "Weather"), Dashboard.Headers(text));
            Assert.Equal(new[] { "Airport", "Riverside" }, Dashboard.RowNames(text).OrderBy(n => n));
            var airport = Dashboard.Row(text, "Airport");
            Assert.Equal(("103", "$125.38", "5", "$7.76", "1", "$87.16", "43.85%"),
                (airport["Corp Id"], airport["Net Sales"], airport["Ord Cnt"], airport["Voids $"], airport["Voids #"], airport["Prev Wk Day"], airport["Prev Wk Day %"]));
            var riverside = Dashboard.Row(text, "Riverside");
            // Clocked in on that Wednesday: Riverside's 1101, 1102 and 1103.
            Assert.Equal(("$104.93", "$20.99", "$75.38", "3"), (riverside["Net Sales"], riverside["Chk Avg"], riverside["Prev Wk Day"], riverside["Clocked In"]));
        }

        [Fact]
        public void TheDateBarShowsACustomRangeWithTheRangeBeforeItAndStepsByDays()
        {
            using var session = Dashboard.OpenAllStores("12/01/2026", "12/07/2026");
            var text = session.Shows("Total Net Sales | $2,511.50");
            // A 7-day range compares with the 7 days before it: 11/24..11/30.
            Assert.Equal(("$686.76", "$716.31"), (Dashboard.Row(text, "Downtown")["Net Sales"], Dashboard.Row(text, "Downtown")["Prev Wk Day"]));

            session.Screen.Tap("Day >");
            session.Shows("date: 12/02/2026", "Total Net Sales | $363.30");
            session.Screen.Tap("< Day");
            session.Shows("date: 12/01/2026", "Total Net Sales | $331.07");
        }

        [Fact]
        public void RefreshReloadsComparingWithTheSameDayAWeekBefore()
        {
            using var session = Dashboard.OpenAllStores("12/15/2026", "12/15/2026");
            // A picked day compares with the day before (12/14), a refresh with 12/08.
            Assert.Equal(("$104.93", "$114.66"), (Dashboard.Row(session.Text, "Downtown")["Net Sales"], Dashboard.Row(session.Text, "Downtown")["Prev Wk Day"]));
            session.Screen.Tap("(Refresh)");
            Dashboard.TapAgain(session, "(Show All Stores)");
            Assert.Equal(("$104.93", "$125.38"), (Dashboard.Row(session.Text, "Downtown")["Net Sales"], Dashboard.Row(session.Text, "Downtown")["Prev Wk Day"]));
        }

        [Fact]
        public void TappingAColumnSortsTheStoresAndTappingAgainReversesThem()
        {
            // Stores: Airport $125.38, Downtown and Riverside $104.93, Harbor $75.38.
            using var session = Dashboard.OpenAllStores("12/09/2026", "12/09/2026");
            session.Screen.Tap("Net Sales");
            var names = Dashboard.RowNames(session.Text);
            Assert.Equal(("Airport", "Harbor"), (names.First(), names.Last()));
            session.Screen.Tap("Net Sales");
            names = Dashboard.RowNames(session.Text);
            Assert.Equal(("Harbor", "Airport"), (names.First(), names.Last()));

            // Groups: North $209.86, South $200.76. The next tap on the same label turns the order
            // again.
            Dashboard.TapAgain(session, "(Show Grouped Stores)");
            session.Screen.Tap("Net Sales");
            Assert.Equal(new[] { "North (2)", "South (2)" }, Dashboard.RowNames(session.Text));
            session.Screen.Tap("Net Sales");
            Assert.Equal(new[] { "South (2)", "North (2)" }, Dashboard.RowNames(session.Text));
        }

        [Fact]
        public void StoresShowGroupedOrAllAndATappedGroupShowsItsOptions()
        {
            using var session = Dashboard.Open();
            Dashboard.ChooseDates(session, "12/09/2026", "12/09/2026");
            session.Shows("row: North (2) | $209.86", "row: South (2) | $200.76", "(Show All Stores)");

            session.Screen.Tap("(Show All Stores)");
            Assert.Equal(new[] { "Airport", "Downtown", "Harbor", "Riverside" }, Dashboard.RowNames(session.Text).OrderBy(n => n));
            Dashboard.TapAgain(session, "(Show Grouped Stores)");
            session.Shows("row: North (2) | $209.86");

            session.Screen.Tap("row: North");
            var text = session.Shows("row: North (2)", "(Stores)", "(Breakdown)", "row: South (2) | $200.76");
            Assert.DoesNotContain("North (2) | $209.86", text);
        }

        [Fact]
        public void AGroupRowSumsTheStoresOfItsSubgroupsAtEveryLevel()
        {
            // Downtown (North), Midtown (Metro, under North), Uptown (Hill, under Metro): sets B, C, C.
            using var session = Dashboard.Open("regional@example.com", "regional123");
            Dashboard.ChooseDates(session, "12/09/2026", "12/09/2026");
            session.Shows("row: North (3) | $255.69", "row: Metro (2) | $150.76", "row: Hill (1) | $75.38");
        }

        [Fact]
        public void AGroupsStoresOpenOnADashboardOfTheirOwn()
        {
            using var session = Dashboard.Open();
            Dashboard.ChooseDates(session, "12/09/2026", "12/09/2026");
            session.Screen.Tap("row: North");
            session.Screen.Tap("(Stores)");
            var text = session.Shows("=== Dashboard ===", "Total Net Sales | $209.86");
            Assert.Equal(new[] { "Downtown", "Riverside" }, Dashboard.RowNames(text).OrderBy(n => n));
            Assert.Equal("$104.93", Dashboard.Row(text, "Downtown")["Net Sales"]);
            Assert.DoesNotContain("(Go)", text);
            Assert.DoesNotContain("(Refresh)", text);
        }

        [Fact]
        public void AGroupsBreakdownShowsTheSumsOfItsStores()
        {
            using var session = Dashboard.Open();
            Dashboard.ChooseDates(session, "12/14/2026", "12/14/2026");
            session.Screen.Tap("row: North");
            session.Screen.Tap("(Breakdown)");
            // Downtown and Riverside on 12/14: two open orders each; removed items 3 + 0.
            session.Shows("=== Group Details ===", "North (2)", "Net Sales | $229.32", "Ord Cnt | 10", "Voids $ | $15.66",
                "Open Orders | 4", "Remvd Itm # | 3", "Prev Wk Day | $180.31");
        }

        [Fact]
        public void AStoreShowsItsKpiCardsAndTheCardsWithCommandsTap()
        {
            using var session = Dashboard.OpenAllStores("12/14/2026", "12/14/2026");
            session.Screen.Tap("row: Downtown");
            var text = session.Shows("=== Store Details ===", "Store Downtown", "Corp Id | 101", "Voids $ | $7.83", "Ord Cnt | 5",
                "] Net Sales $114.66", "] Open Orders 2", "] Ords < Max 0 [disabled]");
            // The cards come in the settings' order.
            Assert.True(text.IndexOf("Corp Id |") < text.IndexOf("] Net Sales") && text.IndexOf("] Net Sales") < text.IndexOf("Voids $ |"));
            session.Screen.Tap("Open Orders");
            session.Shows("=== Orders ===");
        }

        [Fact]
        public void ADayWithoutSalesShowsNoRowForThatStoreAndNoDataWhenNoStoreSold()
        {
            using var session = Dashboard.OpenAllStores("12/14/2026", "12/14/2026");
            // Harbor (104) sold nothing on 12/14.
            Assert.Equal(new[] { "Airport", "Downtown", "Riverside" }, Dashboard.RowNames(session.Text).OrderBy(n => n));
            Dashboard.ChooseDates(session, "11/10/2026", "11/10/2026");
            var text = session.Shows("Total Net Sales | $0.00", "No sales data for the selected dates.");
            Assert.Empty(Dashboard.RowNames(text));
        }

        [Fact]
        public void WithEveryColumnSwitchedOffTheDashboardStillListsTheStoresAndTheTotal()
        {
            using var session = new AppSession();
            session.Login(AppSession.Owner, AppSession.OwnerPassword);
            session.Screen.Tap("Settings");
            foreach (var name in Settings.Rows(session.Text)) Settings.SwitchOff(session, name);
            Settings.Save(session);
            Settings.ResetKpiName();

            session.Screen.Back();
            session.Screen.Tap("Dashboard");
            Dashboard.ChooseDates(session, "12/09/2026", "12/09/2026");
            session.Screen.Tap("(Show All Stores)");
            var text = session.Shows("Total Net Sales | $410.62", "Airport");
            Assert.Equal(new[] { "Airport", "Downtown", "Harbor", "Riverside" }, Dashboard.RowNames(text).OrderBy(n => n));
        }

        /// <summary>
        /// Records the dashboard requests of the session's user (the app's own Service, posting
        /// to the same stand-in).
        /// </summary>
        class RecordingRepository : EnterpriseRepository
        {
            public readonly List<JsonElement> SalesRequests = new List<JsonElement>();

            public RecordingRepository() : base(Environment.GetEnvironmentVariable("ENTERPRISE_API_URL"),
                Convert.ToBase64String(Encoding.UTF8.GetBytes(AppSession.Owner + ":" + AppSession.OwnerPassword)))
            {
            }

            public override Task SetHeaders(HttpClient client, string url, string postMessage)
            {
                if (url.Contains("GetMobileSales")) SalesRequests.Add(JsonDocument.Parse(postMessage).RootElement);
                return base.SetHeaders(client, url, postMessage);
            }
        }

        [Fact]
        public void EachDateTabAsksForItsRangeAndTheComparisonPeriodOfThatRange()
        {
            // The business date turns at 7 in the morning; the stores' weeks start on Monday.
            var b = DateTime.Now.Hour < 7 ? DateTime.Today.AddDays(-1) : DateTime.Today;
            var week = b.AddDays(-(((int)b.DayOfWeek + 6) % 7));
            var month = new DateTime(b.Year, b.Month, 1);
            var year = new DateTime(b.Year, 1, 1);
            var lastMonth = b.AddMonths(-1);

            // The comparison period: one day back for a day; the year, month or week before up to
            // the same day; the 12 months before 12 months; else the range shifted by its length.
            // Ranges are told apart by their start, in that order.
            (DateTime, DateTime) Previous(DateTime start)
            {
                if (start == b) return (b.AddDays(-1), b.AddDays(-1));
                if (start == year) return (year.AddYears(-1), b.AddYears(-1));
                if (start == month) return (new DateTime(lastMonth.Year, lastMonth.Month, 1), lastMonth);
                if (start == week) return (start.AddDays(-7), b.AddDays(-7));
                if (start == b.AddYears(-1)) return (b.AddYears(-1).AddYears(-1), b.AddYears(-1).AddDays(-1));
                var days = (b - start).Days + 1;
                return (start.AddDays(-days), b.AddDays(-days));
            }

            using var session = new AppSession();
            session.Login(AppSession.Owner, AppSession.OwnerPassword);
            var recorder = new RecordingRepository();
            App.Service = new Service(recorder);
            session.Screen.Tap("Dashboard");
            session.Shows("date: " + b.ToString("MM/dd/yyyy"));

            var tabs = new (string Tab, DateTime Start)[]
            {
                ("WTD", week), ("MTD", month), ("YTD", year), ("30 Days", b.AddDays(-29)), ("60 Days", b.AddDays(-59)),
                ("12 Months", b.AddYears(-1)), ("Today", b)
            };
            foreach (var (tab, start) in tabs)
            {
                session.Screen.Tap(tab);
                var request = recorder.SalesRequests.Last();
                var (prevStart, prevEnd) = Previous(start);
                Assert.Equal((tab, start.ToString("MM-dd-yyyy"), b.ToString("MM-dd-yyyy"), prevStart.ToString("MM-dd-yyyy"), prevEnd.ToString("MM-dd-yyyy")),
                    (tab, request.GetProperty("StartDate").GetString(), request.GetProperty("EndDate").GetString(),
                    request.GetProperty("PrevStartDate").GetString(), request.GetProperty("PrevEndDate").GetString()));
            }
        }
    }
}
