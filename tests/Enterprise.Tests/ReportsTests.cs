/*
 * Checks the report screens end to end, starting with the Reports tile's picker (report, dates,
 * stores, Get). It also checks the pages a store's details page opens, which are pushed here
 * directly with the same arguments. StoreSales fetches a store's row through App.Service, so those
 * pages get the figures the dashboard would hand them. OrderNumbers reads an Orders page's list
 * from its view model once it has loaded. Most expected values are sums and ratios of the seeded
 * orders and labor, so a change in rounding or grouping shows up as a changed figure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Enterprise.Models;
using Enterprise.Services;
using Enterprise.Views;
using Enterprise.Views.ReportViews;
using MVVMHelper;
using Utilities;
using Xamarin.Forms;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The reports: from the Reports tile (options, then the report for the chosen stores and
    /// dates), and the daily reports and labor % of a store as its details page opens them.
    /// Figures are worked out from data.json: Downtown (101) sells order set B on 12/12/2026 and
    /// sets C, A on 12/07-12/08; Riverside (102) sells set T on 12/14/2026.
    /// </summary>
    public class ReportsTests
    {
        /// <summary>
        /// Waits for Home so that later taps start from the home menu.
        /// </summary>
        static void LogIn(AppSession session, string email, string password)
        {
            session.Login(email, password);
            session.Shows("=== Home ===");
        }

        /// <summary>
        /// Reports tile, then the report and the dates (the report first: picking one clears the
        /// stores picked).
        /// </summary>
        static void ChooseReport(AppSession session, string report, string from, string to)
        {
            session.Screen.Tap("Reports");
            session.Shows("=== Reports ===");
            // The date fields are addressed by position, 2 and 3, so a field added before them on
            // the Reports page would shift these entries.
            session.Screen.Type("Report", report);
            session.Screen.Type(2, from);
            session.Screen.Type(3, to);
        }

        static void GetReport(AppSession session, string report, string from, string to, params string[] stores)
        {
            ChooseReport(session, report, from, to);
            // Stores are tapped in the given order; the first one tapped is the store the report
            // opens on.
            foreach (var store in stores) session.Screen.Tap("row: " + store);
            session.Screen.Tap("(Get)");
        }

        /// <summary>
        /// The store's row of the dashboard's sales call for the dates, as the dashboard hands it
        /// to the store's details page.
        /// </summary>
        static MobileSalesPresentationModel.PresentationSalesObj StoreSales(DateTime start, DateTime end, string storeName)
        {
            // The comparison range is the same dates a week earlier and the small-order threshold
            // comes from the persistent cache, matching what the dashboard asks for; the async
            // call is blocked on synchronously.
            var sales = App.Service.GetMobileSalesDataAsync(start, end, start.AddDays(-7), end.AddDays(-7),
                CacheManager.Instance.GetPersistentEntry<decimal>(CacheManager.Keys.OrdMaxAmt), true).GetAwaiter().GetResult();
            // Single throws unless exactly one store has that name.
            return sales.DataObjList.Single(s => s.Store.StoreName == storeName);
        }

        /// <summary>Opens page as the store's details page does, and waits for its data.</summary>
        static void Open(AppSession session, Func<Page> page)
        {
            // The page is built inside Invoke so that it is created and pushed on the UI thread;
            // Settle then lets its data load before the test reads the screen.
            session.Screen.Invoke(() => Application.Current.MainPage.Navigation.PushAsync(page()));
            session.Screen.Settle();
        }

        static void InOrder(string text, params string[] rows)
        {
            // Ordinal IndexOf gives each row's first occurrence; a missing row gives -1, which the
            // next assert rejects before the order is checked.
            var positions = rows.Select(r => text.IndexOf(r, StringComparison.Ordinal)).ToList();
            Assert.DoesNotContain(-1, positions);
            // The positions must already be ascending, so the rows appear top to bottom in the
            // order given.
            Assert.Equal(positions.OrderBy(p => p), positions);
        }

        // J21
        [Fact]
        public void ReportsTileShowsTheReportOfTheFirstPickedStoreAndSwitchesStore()
        {
            using var session = new AppSession();
            LogIn(session, AppSession.Owner, AppSession.OwnerPassword);
            ChooseReport(session, "Sales By Time", "12/12/2026", "12/12/2026");
            // Get stays disabled until at least one store is picked.
            session.Shows("(Get) [disabled]");
            session.Screen.Tap("row: Riverside");
            session.Screen.Tap("row: Downtown");
            session.Screen.Tap("(Get)");
            // Riverside was tapped first, so the report opens on Riverside and Downtown's 7 PM
            // figure must be absent.
            var text = session.Shows("=== Sales By Time ===", "Store pick: Riverside from [Riverside | Downtown]",
                "12:00 PM | $25.46 | 1 | $25.46 | 0", "6:00 PM | $35.98 | 1 | $35.98 | 0");
            Assert.DoesNotContain("$34.46", text);

            // Switching the Store picker reruns the report for Downtown without leaving the page.
            session.Screen.Type("Store", "Downtown");
            text = session.Shows("=== Sales By Time ===", "11:00 AM | $21.12 | 1 | $21.12 | 0", "7:00 PM | $34.46 | 1 | $34.46 | 0");
            Assert.DoesNotContain("$25.46", text);
        }

        // J13, and the folding of quarter hours into half hours and hours
        [Fact]
        public void SalesByTimeSwitchesBetweenQuarterHalfAndWholeHours()
        {
            using var session = new AppSession();
            LogIn(session, AppSession.Owner, AppSession.OwnerPassword);
            GetReport(session, "Sales By Time", "12/14/2026", "12/14/2026", "Riverside");
            // Hourly, 12:00 PM takes 31.99 + 38.96 + 2.19 = 73.14 over 3 orders, an average of
            // 24.38.
            session.Shows("(1 hour) [disabled]", "12:00 PM | $73.14 | 3 | $24.38 | 1", "11:00 AM | $29.34 | 1 | $29.34 | 0");

            session.Screen.Tap("(15 min)");
            var text = session.Shows("(15 min) [disabled]", "12:00 PM | $31.99 | 1 | $31.99 | 0",
                "12:30 PM | $38.96 | 1 | $38.96 | 0", "12:45 PM | $2.19 | 1 | $2.19 | 1", "11:15 AM | $29.34 | 1");
            Assert.DoesNotContain("(1 hour) [disabled]", text);

            session.Screen.Tap("(30 min)");
            // Half hours fold 12:30 and 12:45 together: 38.96 + 2.19 = 41.15 over 2 orders. The
            // 11:15 quarter falls into 11:00, which is why 11:15 AM must not appear.
            text = session.Shows("(30 min) [disabled]", "12:00 PM | $31.99 | 1 | $31.99 | 0", "12:30 PM | $41.15 | 2 |",
                "10:30 AM | $12.18 | 1", "11:00 AM | $29.34 | 1");
            Assert.DoesNotContain(":-", text);
            Assert.DoesNotContain("11:15 AM", text);
        }

        // J12
        [Fact]
        public void DailyReportsOfAStoreArePickedOnOnePage()
        {
            using var session = new AppSession();
            LogIn(session, AppSession.Owner, AppSession.OwnerPassword);
            var day = new DateTime(2026, 12, 12);
            var store = StoreSales(day, day, "Downtown");
            // Same arguments a store's details page passes for a one-day range.
            Open(session, () => new ReportsPage(store, day, day, false));
            session.Shows("=== Sales By Time ===", "Store Downtown", "Report pick: Sales By Time from [Sales By Time | Sales By Order Type | Sales By Category | Sales By Day Part]",
                "7:00 PM | $34.46 | 1 | $34.46 | 0");

            session.Screen.Type("Report", "Sales By Order Type");
            // The percentages share a base of 104.93, the sum of the three day-part rows below:
            // 55.58 / 104.93 ≈ 52.97% and 5.99 / 104.93 ≈ 5.71%.
            session.Shows("=== Sales By Order Type ===", "Dine In | 2 | $55.58 | 52.97%", "Delivery | 1 | $29.38 | 28%", "Carry Out | 1 | $5.99 | 5.71%");

            session.Screen.Type("Report", "Sales By Category");
            session.Shows("=== Sales By Category ===", "Burgers | $38.96 |", "Pizza | $28.00 |", "Beverages | $13.26 |");

            session.Screen.Type("Report", "Sales By Day Part");
            var text = session.Shows("=== Sales By Day Part ===", "Lunch | $35.10 | 2 | $17.55 | 0", "Dinner | $63.84 | 2 | $31.92 | 0", "Late Night | $5.99 | 1 | $5.99 | 0");
            Assert.DoesNotContain("Breakfast", text);
        }

        // J21 over several days: a day part's average is its net sales over its orders
        [Fact]
        public void SalesByDayPartOverSeveralDaysAveragesNetSalesOverAllOrders()
        {
            using var session = new AppSession();
            LogIn(session, AppSession.Owner, AppSession.OwnerPassword);
            // Downtown's lunch: one order on 12/07 (set C), three on 12/08 (set A).
            GetReport(session, "Sales By Day Part", "12/07/2026", "12/08/2026", "Downtown");
            // 98.46 / 4 = 24.615, shown as $24.62: the average spans all four orders over both
            // days, not a mean of daily averages.
            session.Shows("=== Sales By Day Part ===", "Lunch | $98.46 | 4 | $24.62 | 0");
        }

        // J18
        [Fact]
        public void DayPartAndOrderTypeRowsOpenTheirOrders()
        {
            using var session = new AppSession();
            LogIn(session, AppSession.Owner, AppSession.OwnerPassword);
            var day = new DateTime(2026, 12, 12);
            var store = StoreSales(day, day, "Downtown");
            Open(session, () => new ReportsPage(store, day, day, false));

            session.Screen.Type("Report", "Sales By Day Part");
            session.Shows("row: Dinner");
            session.Screen.Tap("row: Dinner");
            // Tapping a row opens an Orders page holding only that bucket's orders; the numbers
            // are read from the view model, not the screen.
            Assert.Equal(new[] { 121203, 121204 }, OrderNumbers(session));

            // Back leaves the Orders page for the reports page before the report is switched.
            session.Screen.Back();
            session.Screen.Type("Report", "Sales By Order Type");
            session.Shows("row: Dine In");
            session.Screen.Tap("row: Dine In");
            Assert.Equal(new[] { 121201, 121204 }, OrderNumbers(session));
        }

        /// <summary>The order numbers of the Orders page (its rows), once they have come.</summary>
        static int[] OrderNumbers(AppSession session)
        {
            session.Shows("=== Orders ===");
            // The cast expects the Orders page to bind a CLENavigationViewModel of
            // OrderPresentationModel; any other binding context throws here.
            var viewModel = (CLENavigationViewModel<OrderPresentationModel>)session.Screen.CurrentPage.BindingContext;
            int[] numbers = null;
            var watch = Stopwatch.StartNew();
            // Polls every 100 ms for up to 20 s, reading Data on the UI thread; a null Data means
            // the page is still loading.
            while (numbers == null && watch.ElapsedMilliseconds < 20000)
            {
                Thread.Sleep(100);
                session.Screen.Invoke(() => numbers = viewModel.Data?.OrdersList.Select(o => o.OrdNumber).ToArray());
            }
            // Null on timeout, which makes the caller's Assert.Equal fail.
            return numbers;
        }

        // J14
        [Fact]
        public void LaborBreakdownShowsLaborByTypeAgainstTheStoresNetSales()
        {
            using var session = new AppSession();
            LogIn(session, AppSession.Owner, AppSession.OwnerPassword);
            GetReport(session, "Labor Breakdown", "12/07/2026", "12/08/2026", "Downtown");
            var text = session.Shows("=== Labor Breakdown ===", "Cook | 1 |");
            // Each percentage is the type's amount over Downtown's net sales for the two days,
            // $200.76: 306 / 200.76 ≈ 152.42%. The rows run by amount, highest first.
            InOrder(text, "Manager | 1 | 17 | $306.00 | 152.42%", "Cashier | 1 | 12 | $162.00 | 80.69%",
                "Driver | 1 | 12 | $132.00 | 65.75%", "Cook | 1 | 8 | $120.00 | 59.77%");
        }

        // J15, and labor % taken against the net sales the store's page passes on
        [Fact]
        public void LaborPercentShowsEachEmployeesLaborAgainstNetSales()
        {
            using var session = new AppSession();
            LogIn(session, AppSession.Owner, AppSession.OwnerPassword);
            DateTime start = new DateTime(2026, 12, 7), end = new DateTime(2026, 12, 8);
            var store = StoreSales(start, end, "Downtown");
            // Net sales are pinned first so the Labor % figures below rest on a known base.
            Assert.Equal("$200.76", store.NetSales);
            // NetSales is a formatted string; NumberStyles.Currency with the current culture turns
            // "$200.76" back into 200.76.
            Open(session, () => new LaborPercentageBreakdownView(double.Parse(store.NetSales, NumberStyles.Currency), start, end,
                new List<Service.IntegerTableTypes> { new Service.IntegerTableTypes { ID = store.Store.StoreID } }));
            session.Shows("=== Labor % ===", "Employee | Labor Type | Hours | Amount | Labor %",
                "Pat Lee | Manager | 17.00 | $306.00 | 152.42%", "Kevin Brown | Cashier | 12.00 | $162.00 | 80.69%",
                "Nina Patel | Driver | 12.00 | $132.00 | 65.75%", "Maria Gomez | Cook | 8.00 | $120.00 | 59.77%");
        }

        [Fact]
        public void LaborPercentHidesAmountsFromAUserWhoMayNotSeeLabor()
        {
            using var session = new AppSession();
            LogIn(session, AppSession.Manager, AppSession.ManagerPassword);
            DateTime start = new DateTime(2026, 12, 7), end = new DateTime(2026, 12, 8);
            var store = StoreSales(start, end, "Riverside");
            Open(session, () => new LaborPercentageBreakdownView(double.Parse(store.NetSales, NumberStyles.Currency), start, end,
                new List<Service.IntegerTableTypes> { new Service.IntegerTableTypes { ID = store.Store.StoreID } }));
            // The manager's view has no Amount column, so no dollar sign appears anywhere on the
            // page.
            var text = session.Shows("Employee | Labor Type | Hours | Labor %", "Sam Ortiz | Manager | 16.00 | 155.29%", "Omar Haddad | Cashier | 10.00 | 72.1%");
            Assert.DoesNotContain("$", text);
        }

        // J22
        [Fact]
        public void TopAndBottom20RankAllStoresByNetSalesAndByLaborPercent()
        {
            using var session = new AppSession();
            LogIn(session, AppSession.Owner, AppSession.OwnerPassword);
            ChooseReport(session, "Top 20 Stores By Net Sales", "12/07/2026", "12/08/2026");
            var text = session.Shows("(Get)");
            // Ranking reports need no store: Get is enabled and no store rows are offered.
            Assert.DoesNotContain("[disabled]", text);
            Assert.DoesNotContain("row:", text);
            session.Screen.Tap("(Get)");
            text = session.Shows("=== Top 20 Stores By Net Sales ===", "Store | Net Sales", "Harbor |");
            // Stores run by net sales, highest first.
            InOrder(text, "Downtown | $200.76", "Riverside | $180.31", "Airport | $162.54", "Harbor | $150.76");

            // The first Back goes from the report to the Reports page and the second to Home,
            // where GetReport starts by tapping the Reports tile.
            session.Screen.Back();
            session.Screen.Back();
            GetReport(session, "Bottom 20 Stores By Labor %", "12/07/2026", "12/08/2026");
            text = session.Shows("=== Bottom 20 Stores By Labor % ===", "Store | Labor %", "Airport |");
            // A store's labor % is its total labor over its net sales: Downtown's four types sum
            // to 720.00, and 720 / 200.76 ≈ 358.64%. Here the lowest comes first, and no amounts
            // are shown.
            InOrder(text, "Harbor | 206.95%", "Riverside | 227.39%", "Downtown | 358.64%", "Airport | 403.29%");
            Assert.DoesNotContain("$", text);
        }

        [Fact]
        public void ReportsOfferedFollowTheUsersFlagsAndStores()
        {
            using (var owner = new AppSession())
            {
                LogIn(owner, AppSession.Owner, AppSession.OwnerPassword);
                owner.Screen.Tap("Reports");
                owner.Shows("=== Reports ===", "from [Sales By Time | Sales By Order Type | Sales By Category | Sales By Day Part | Labor Breakdown | " +
                    "Top 20 Stores By Net Sales | Bottom 20 Stores By Net Sales | Top 20 Stores By Labor % | Bottom 20 Stores By Labor %]");
            }
            using var manager = new AppSession();
            LogIn(manager, AppSession.Manager, AppSession.ManagerPassword);
            manager.Screen.Tap("Reports");
            var text = manager.Shows("=== Reports ===", "from [Sales By Time | Sales By Order Type | Sales By Category | Sales By Day Part | " +
                "Top 20 Stores By Net Sales | Top 20 Stores By Labor %]", "row: Riverside", "row: Airport");
            // The manager is offered fewer reports, with no Labor Breakdown and no Bottom 20, and
            // a narrower store list that leaves out Downtown.
            Assert.DoesNotContain("Downtown", text);
        }
    }
}
