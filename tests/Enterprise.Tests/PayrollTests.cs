/*
 * Drives the app's payroll screens through AppSession, each test logging in as the owner, opening
 * Payroll, picking a store and dates, then tapping Get. OpenSummary and GetSummary are the shared
 * path to the summary list, and the tests drill from there into employee details. Pages are
 * checked only through their rendered text, with AssertOrder reading row order from where each
 * name first appears.
 */
using System;
using System.Threading;
using Utilities.UIHelpers;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Payroll against data.json (checked by hand from its shifts and punches): hours over 40 in
    /// a week are overtime at 1.5 times the rate; Downtown's weeks start on Sunday, Airport's on
    /// Monday (WeekStartDay 2 and 3).
    /// </summary>
    public class PayrollTests
    {
        static AppSession OpenSummary(string store, string start, string end)
        {
            var session = new AppSession();
            session.Login(AppSession.Owner, AppSession.OwnerPassword);
            // Waiting for Home makes sure the Payroll tap lands on Home and not on a login page
            // still waiting for its answer.
            session.Shows("=== Home ===");
            session.Screen.Tap("Payroll");
            GetSummary(session, store, start, end);
            return session;
        }

        static void GetSummary(AppSession session, string store, string start, string end)
        {
            session.Screen.Type("Store pick", store);
            // The date fields are addressed by their bracketed control numbers 2 and 3, so they
            // shift if a control is added above them.
            session.Screen.Type(2, start);
            session.Screen.Type(3, end);
            session.Screen.Tap("(Get)");
        }

        static void AssertOrder(string text, params string[] rows)
        {
            // Each adjacent pair is compared by first position, so rows A, B, C check A before B
            // and B before C, and a failure names the pair.
            for (int i = 1; i < rows.Length; i++)
            {
                Assert.True(text.IndexOf(rows[i - 1]) < text.IndexOf(rows[i]), $"{rows[i - 1]} before {rows[i]}");
            }
        }

        [Fact]
        public void SummaryShowsEachEmployeesHoursSortsAndRefreshes()
        {
            // The sort direction is kept in one static for every list.
            ListHelper.currentColumn = null;
            using var session = OpenSummary("Downtown", "11/30/2026", "12/13/2026");
            session.Shows("=== Payroll Summary ===", "row: Kevin Brown | Cashier | 60 | 0", "row: Maria Gomez | Cook | 76.5 | 0",
                "row: Nina Patel | Driver | 36 | 0", "row: Pat Lee | Manager | 80 | 22", "row: Tom Fisher | Driver | 48 | 0");

            // By Hours, highest first: 80, 76.5, 60, 48, 36.
            session.Screen.Tap("Hours");
            AssertOrder(session.Text, "Pat Lee", "Maria Gomez", "Kevin Brown", "Tom Fisher", "Nina Patel");
            // By Shift Type: Cashier, Cook, Driver, Driver, Manager, with the two drivers by name.
            session.Screen.Tap("Shift Type");
            AssertOrder(session.Text, "Kevin Brown", "Maria Gomez", "Nina Patel", "Tom Fisher", "Pat Lee");

            // Reloaded, the rows come back in the server's order (by name).
            session.Screen.Tap("(Refresh)");
            // Controls [8] and [9] being the last two rows confirms the list was rebuilt, not just
            // re-sorted.
            AssertOrder(session.Shows("[8] row: Pat Lee | Manager | 80 | 22", "[9] row: Tom Fisher"), "Kevin Brown", "Maria Gomez", "Nina Patel", "Pat Lee", "Tom Fisher");
        }

        [Fact]
        public void DetailsShowTheEmployeesTotalsAndEachWeeksDayCards()
        {
            using var session = OpenSummary("Airport", "12/03/2026", "12/09/2026");
            session.Shows("row: Rita Novak | Manager | 40 | 11");
            session.Screen.Tap("Rita Novak");
            session.Shows("=== Payroll Details ===", "Novak", "12/3/2026 - 12/9/2026",
                "Week pick: Employee Totals from [Employee Totals | Week 1 | Week 2]",
                "Reg Hrs: 40", "OT Hrs: 11", "Amount: $1,045.26", "Manager | Reg 40 | OT 11");

            // Week 1 runs Monday 11/30 to 12/06; its Monday to Wednesday (25.5 h) lie before the
            // range but count towards the 40 hours.
            session.Screen.Type("Week pick", "Week 1");
            // Times show as the phone's short date and time ("g"); some libraries put a narrow space before AM.
            var text = session.Shows("Week Reg Hrs: 14.5", "Week OT Hrs: 11", "Week Amount: $573.51").Replace('\u202F', ' ');
            // Thursday 12/3 gives 8.5 regular hours (25.5 + 8.5 = 34), so 6 more on 12/4 reach 40
            // and its other 2.5 are overtime: 6 × 18.50 + 2.5 × 27.75 = $180.38.
            Assert.Contains(string.Join(Environment.NewLine, "12/4/2026 8:30 AM - 12/4/2026 5:00 PM", "Manager", "Rate: $18.50", "Reg Hrs: 6", "OT Hrs: 2.5", "Amount: $180.38"), text);
            // Past 40 hours, all 8.5 hours are overtime: 8.5 × 27.75 = 235.875, shown as $235.88.
            Assert.Contains(string.Join(Environment.NewLine, "12/5/2026 8:30 AM - 12/5/2026 5:00 PM", "Manager", "Rate: $18.50", "Reg Hrs: 0", "OT Hrs: 8.5", "Amount: $235.88"), text);
            // 12/7 is the Monday that starts Week 2.
            Assert.DoesNotContain("12/7/2026", text);

            session.Screen.Type("Week pick", "Week 2");
            // Week 2 starts its count at zero, so 3 days × 8.5 h = 25.5 regular hours × $18.50 =
            // $471.75.
            text = session.Shows("Week Reg Hrs: 25.5", "Week OT Hrs: 0", "Week Amount: $471.75", "12/7/2026 8:30", "12/9/2026 8:30");
            Assert.DoesNotContain("12/4/2026", text);
            Assert.DoesNotContain("Amount: $1,045.26", text);
        }

        [Fact]
        public void DrillDownsReuseTheStoresDetailsUntilTheNextSummary()
        {
            using var session = OpenSummary("Airport", "12/03/2026", "12/09/2026");
            // Her two shift types render on two lines, one row totalling 28 hours.
            session.Shows("row: Ana Silva | Cook" + Environment.NewLine + "Cashier | 28 | 0");
            session.Screen.Tap("Rita Novak");
            session.Shows("Novak", "Reg Hrs: 40");
            session.Screen.Back();
            // The list ignores a tap for 0.7 s after the last one.
            Thread.Sleep(1000);
            session.Screen.Tap("Ana Silva");
            // 12 + 16 = 28 hours, and $36 of tips on $1,440 of sales is 2.5%.
            session.Shows("Silva", "Reg Hrs: 28", "Cook | Reg 12 | OT 0", "Cashier | Reg 16 | OT 0",
                "Total Tips: $36.00", "Sales: $1,440.00", "Tips %: 2.5");

            // Two Backs pass from details through the summary to the page with the store and date
            // pickers.
            session.Screen.Back();
            session.Screen.Back();
            GetSummary(session, "Airport", "12/03/2026", "12/05/2026");
            session.Shows("row: Ana Silva | Cashier | 8 | 0");
            session.Screen.Tap("Ana Silva");
            var text = session.Shows("Silva", "Reg Hrs: 8", "Cashier | Reg 8 | OT 0");
            // No Cook line shows that the new Get replaced the details loaded for the wider range.
            Assert.DoesNotContain("Cook", text);
        }

        [Fact]
        public void DatesWithNoPunchesShowTheNoDataState()
        {
            // Downtown has no punches in the first half of November.
            using var session = OpenSummary("Downtown", "11/01/2026", "11/15/2026");
            var text = session.Shows("=== Payroll Summary ===", "No payroll data for this store and dates");
            Assert.DoesNotContain("row:", text);
        }
    }
}
