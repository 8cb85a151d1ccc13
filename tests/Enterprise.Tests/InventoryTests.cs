/*
 * UI tests of the inventory screens. They drive an AppSession that logs in, taps and types, and
 * use a Posts recorder that captures the request bodies the app sends. Helpers read the rendered
 * screen text: EntryOf finds the entry line under a row, CountOf reads its count, Count types into
 * that entry by its bracketed index, and Choices splits a picker's list of options. The tests
 * cover reloading saved counts, the weekly and monthly date lists, a store with its own week
 * start, a sheet that cannot be saved, and the checks Save makes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Enterprise.Views;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Inventory counts against data.json: Downtown's daily sheet for Sunday 12/13/2026 holds five
    /// items, three of them counted (24, 18, 6).
    /// </summary>
    public class InventoryTests
    {
        /// <summary>
        /// A fixed culture, so the expected "D" long-date texts do not depend on the machine's
        /// culture.
        /// </summary>
        static readonly CultureInfo Us = new CultureInfo("en-US");
        /// <summary>
        /// This array fixes the order of the expected count arrays; each count is looked up by item
        /// name, not by screen position.
        /// </summary>
        static readonly string[] DailyItems = { "Ground Beef", "Chicken Breast", "Cheddar Slices", "Lettuce", "Burger Buns" };

        /// <summary>
        /// The bodies the app posts, by URL ending, read from the HTTP client's diagnostic events
        /// as they leave.
        /// </summary>
        sealed class Posts : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>, IDisposable
        {
            /// <summary>
            /// Url holds only the path of the request URI. Body is null for a request with no
            /// content.
            /// </summary>
            readonly List<(string Url, string Body)> posts = new List<(string, string)>();
            readonly List<IDisposable> subscriptions = new List<IDisposable>();

            /// <summary>
            /// Subscribes to every DiagnosticListener in the process; the first OnNext narrows this
            /// to the HTTP handler's listener.
            /// </summary>
            public Posts() => subscriptions.Add(DiagnosticListener.AllListeners.Subscribe(this));

            public List<string> To(string urlEnd)
            {
                // Locked because requests can be reported from other threads while a test reads.
                // Matching is by path ending, such as "SaveInventCounts".
                lock (posts) return posts.Where(p => p.Url.EndsWith(urlEnd)).Select(p => p.Body).ToList();
            }

            public void OnNext(DiagnosticListener listener)
            {
                // Subscribing this same object routes that listener's events to the KeyValuePair
                // overload of OnNext.
                if (listener.Name == "HttpHandlerDiagnosticListener") subscriptions.Add(listener.Subscribe(this));
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                // Only the start event is kept, so each request is recorded once.
                if (e.Key != "System.Net.Http.HttpRequestOut.Start") return;
                // The event payload is an object whose Request property is read by reflection.
                var request = (HttpRequestMessage)e.Value.GetType().GetProperty("Request").GetValue(e.Value);
                // The body is read synchronously here, blocking until the content has been read.
                lock (posts) posts.Add((request.RequestUri.AbsolutePath, request.Content?.ReadAsStringAsync().Result));
            }

            public void OnCompleted() { }
            public void OnError(Exception error) { }
            /// <summary>
            /// Disposing drops both the global subscription and the per-listener ones, so nothing
            /// is recorded after a test ends.
            /// </summary>
            public void Dispose() => subscriptions.ForEach(s => s.Dispose());
        }

        static AppSession OpenOptions()
        {
            // Logs in as the owner and taps the Inventory tile, leaving the options screen open.
            var session = new AppSession();
            session.Login(AppSession.Owner, AppSession.OwnerPassword);
            session.Shows("=== Home ===");
            session.Screen.Tap("Inventory");
            return session;
        }

        static AppSession OpenDailySheet(string date)
        {
            var session = OpenOptions();
            // Typing the date and tapping Get loads that day's sheet with the default Daily count
            // type.
            session.Screen.Type("date:", date);
            session.Screen.Tap("(Get)");
            return session;
        }

        /// <summary>The count entry under the row of item, e.g. "    [3] Count: 24".</summary>
        static string EntryOf(string text, string item)
        {
            // The entry is the line right after the row's line. If no row matches, FindIndex gives
            // -1 and the first screen line is returned instead.
            var lines = text.Split(Environment.NewLine);
            return lines[Array.FindIndex(lines, l => l.Contains("row: " + item)) + 1];
        }

        /// <summary>
        /// Takes the text after "Count: ": "    [3] Count: 24" gives "24", and an empty entry gives
        /// "".
        /// </summary>
        static string CountOf(string text, string item) => EntryOf(text, item).Split("Count: ")[1];

        static void Count(AppSession session, string item, string count)
        {
            // The entry index is parsed from the screen. "    [3] Count: 24" trims to "[3] Count:
            // 24", splitting at ']' leaves "[3", and dropping '[' gives 3, the entry the count is
            // typed into.
            session.Screen.Type(int.Parse(EntryOf(session.Text, item).Trim().Split(']')[0].TrimStart('[')), count);
        }

        static string[] Choices(string text, string picker)
        {
            // Takes the first line holding "<picker> pick:". The Substring call skips the 7
            // characters of " from [".
            var line = text.Split(Environment.NewLine).First(l => l.Contains(picker + " pick:"));
            // For example, "Location pick: All from [All | Walk-in Cooler | Dry Storage]" gives
            // All, Walk-in Cooler and Dry Storage.
            return line.Substring(line.IndexOf(" from [") + 7).TrimEnd(']').Split(" | ");
        }

        [Fact]
        public void CountsSavedForADayShowWhenTheSheetIsLoadedAgain()
        {
            // Posts is created before the session so that the save request is captured.
            using var posts = new Posts();
            using var session = OpenDailySheet("12/13/2026");
            var text = session.Shows("=== Inventory ===", "Location pick: All from [All | Walk-in Cooler | Dry Storage]");
            // The two uncounted items read as empty counts.
            Assert.Equal(new[] { "24", "18", "6", "", "" }, DailyItems.Select(i => CountOf(text, i)));
            // Filtering to Dry Storage hides the cooler items but keeps Burger Buns.
            session.Screen.Type("Location pick", "Dry Storage");
            text = session.Shows("row: Burger Buns");
            Assert.DoesNotContain("row: Ground Beef", text);

            // Switches back to All so that both uncounted rows are on screen for Count to find.
            session.Screen.Type("Location pick", "All");
            Count(session, "Lettuce", "7");
            Count(session, "Burger Buns", "12");
            session.Screen.Tap("(Save)");
            session.Shows("ALERT Saved: Inventory counts have been saved");
            session.Screen.Tap("(OK)");
            // 12/13/2026 is a Sunday.
            Assert.Contains("\"IsWeekEnd\":true", posts.To("SaveInventCounts").Single());

            // Going back and tapping Get again loads the sheet anew, so the new counts must have
            // been stored.
            session.Screen.Back();
            session.Screen.Tap("(Get)");
            text = session.Shows("Location pick:");
            Assert.Equal(new[] { "24", "18", "6", "7", "12" }, DailyItems.Select(i => CountOf(text, i)));
        }

        [Fact]
        public void WeeklyCountsOfferTheWeekStartsAndMonthlyCountsTheMonthEnds()
        {
            using var session = OpenOptions();
            var today = DateTime.Today;
            // A fresh options screen shows Daily with a free-text date entry.
            session.Shows("Count type pick: Daily from [Daily | Weekly | Monthly]", "date: ");

            session.Screen.Type("Count type pick", "Weekly");
            var weeks = Choices(session.Text, "Date");
            // The most recent Sunday, counting today: on a Wednesday DayOfWeek is 3, so three days
            // back; on a Sunday, today itself.
            var sunday = today.AddDays(-(int)today.DayOfWeek);
            Assert.Equal(new[] { sunday.ToString("D", Us), sunday.AddDays(-7).ToString("D", Us) }, weeks.Take(2));
            // The list reaches back about a year: the oldest week start falls within the week
            // after the same day one year ago.
            Assert.InRange(DateTime.Parse(weeks.Last(), Us), today.AddYears(-1).AddDays(1), today.AddYears(-1).AddDays(7));
            // Picking Weekly replaces the free-text date with the picker.
            Assert.DoesNotContain("date: ", session.Text);

            session.Screen.Type("Count type pick", "Monthly");
            var months = Choices(session.Text, "Date");
            // The latest month end not after today: today itself if tomorrow is the 1st, otherwise
            // the last day of the previous month, since subtracting today's day number lands on
            // it.
            var monthEnd = today.AddDays(1).Day == 1 ? today : today.AddDays(-today.Day);
            // Subtracting a month end's own day number gives the end of the month before it.
            Assert.Equal(new[] { monthEnd.ToString("D", Us), monthEnd.AddDays(-monthEnd.Day).ToString("D", Us) }, months.Take(2));
            // The oldest month end falls within one month after the same day one year ago.
            Assert.InRange(DateTime.Parse(months.Last(), Us), today.AddYears(-1), today.AddYears(-1).AddMonths(1));
        }

        [Fact]
        public void AWeeklyCountIsAskedAndSavedForThePickedWeekOfTheStore()
        {
            using var posts = new Posts();
            using var session = OpenOptions();
            // Weekly is picked first so the store change can be seen to reset it.
            session.Screen.Type("Count type pick", "Weekly");
            // Another store starts over at its first count type and its own week start (Monday).
            session.Screen.Type("Store pick", "Airport");
            session.Shows("Count type pick: Daily from", "date: ");
            session.Screen.Type("Count type pick", "Weekly");
            // The most recent Monday: (DayOfWeek + 6) % 7 counts the days since Monday, which is 6
            // on a Sunday and 0 on a Monday.
            var monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
            Assert.Equal(monday.ToString("D", Us), Choices(session.Text, "Date")[0]);

            session.Screen.Tap("(Get)");
            // Napkins have no location: they show under All only.
            var text = session.Shows("Location pick: All from [All | Walk-in Cooler | Freezer | Dry Storage]", "row: Onion Rings", "row: Soda Syrup", "row: Napkins");
            // The load request carries the picked week start in month-day-year form with dashes.
            Assert.Contains($"\"CountID\":1,\"BizDate\":\"{monday:MM-dd-yyyy}\"", posts.To("GetInventItems").Single());
            // Every row on the All screen gets a count of 3, so the save covers every item,
            // Napkins included.
            foreach (var line in text.Split(Environment.NewLine).Where(l => l.Contains("row: ")))
            {
                // The item name is the row text before the first " | ".
                Count(session, line.Split("row: ")[1].Split(" | ")[0], "3");
            }
            session.Screen.Tap("(Save)");
            session.Shows("ALERT Saved: Inventory counts have been saved");
            var save = posts.To("SaveInventCounts").Single();
            // Splitting on the marker yields one more piece than it has occurrences, so this
            // asserts nine saved entries with that count type.
            Assert.Equal(9, save.Split("\"InvCntType\":1,").Length - 1);
            Assert.Contains($"\"InvCntDate\":\"{monday:MM-dd-yyyy}\"", save);
            // Unlike the daily save on a Sunday, the weekly save has no IsWeekEnd field.
            Assert.DoesNotContain("IsWeekEnd", save);
        }

        [Fact]
        public void ASheetTheServerKeepsFromEditingCannotBeSaved()
        {
            // The manager may not edit inventory: Home keeps the button off and the server
            // answers CanEdit false, so the sheet is opened directly.
            using var session = new AppSession();
            session.Login(AppSession.Manager, AppSession.ManagerPassword);
            session.Shows("=== Home ===");
            // Invoke runs the push on the screen's thread and bypasses the disabled Home tile.
            session.Screen.Invoke(() => session.Screen.CurrentPage.Navigation.PushAsync(new InventoryPage(102, 3, "12-13-2026", AppSession.Manager)));
            // The rows still load, but Save is disabled.
            session.Shows("row: Burger Buns", "(Save) [disabled]");
        }

        [Fact]
        public void SaveRefusesAnInvalidCountThenAnEmptyEntry()
        {
            using var posts = new Posts();
            using var session = OpenDailySheet("12/13/2026");
            session.Shows("Location pick:");
            Count(session, "Lettuce", "7");
            // A count of 1.5 triggers the invalid-count alert on the first save.
            Count(session, "Burger Buns", "1.5");
            session.Screen.Tap("(Save)");
            session.Shows("ALERT Error: One or more count inputs were invalid.");
            session.Screen.Tap("(OK)");

            // Clearing the entry turns the next failure into the empty-entry check.
            Count(session, "Burger Buns", "");
            // Save ignores a tap for 0.7 s after the last one.
            Thread.Sleep(1000);
            session.Screen.Tap("(Save)");
            session.Shows("ALERT Error: Must fill all inventory entries");
            session.Screen.Tap("(OK)");

            // Every count of the cooler is filled, but Burger Buns in dry storage is not.
            session.Screen.Type("Location pick", "Walk-in Cooler");
            // Save checks every entry, not only those the location filter shows.
            session.Screen.Tap("(Save)");
            session.Shows("ALERT Error: Must fill all inventory entries");
            session.Screen.Tap("(OK)");
            // None of the refused saves sent a request.
            Assert.Empty(posts.To("SaveInventCounts"));
        }
    }
}
