/*
 * Drives the app's screens through an AppSession to check a store's open-orders list, its
 * small-orders list and the order details behind a row. It also checks that Home returns to the
 * home menu and that Back from there goes to login. OpenDowntownOrders is the shared route in, and
 * each test owns and disposes its session. Dispose restores the small-order KPI name after every
 * test, because saving a threshold renames it for the whole process.
 */
using System;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Downtown (101) on 12/14/2026 has order set T: open orders 121404 ($38.96 + 8% tax = $42.08,
    /// taken by the store's 2nd employee, Maria Gomez) and 121405 (a soft drink, $2.37, Kevin Brown).
    /// </summary>
    public class OrdersTests : IDisposable
    {
        public void Dispose() => Settings.ResetKpiName();

        /// <summary>
        /// Picks a single day across all stores, then the store's row, then its Open Orders tile;
        /// the caller must dispose the returned session.
        /// </summary>
        static AppSession OpenDowntownOrders()
        {
            var session = Dashboard.OpenAllStores("12/14/2026", "12/14/2026");
            session.Screen.Tap("row: Downtown");
            session.Screen.Tap("Open Orders");
            return session;
        }

        [Fact]
        public void OpenOrdersCardListsTheStoresOpenOrders()
        {
            using var session = OpenDowntownOrders();
            // The time is shown in the phone's short format (en-US: "12/14/2026 12:30 PM").
            var text = session.Shows("=== Orders ===", "row: 121404 | 12/14/2026 12:30", "PM | Maria Gomez | $42.08",
                "row: 121405 | 12/14/2026 12:45", "PM | Kevin Brown | $2.37");
            // Exactly two rows: both open orders and nothing else.
            Assert.Equal(2, Dashboard.RowNames(text).Count);
        }

        [Fact]
        public void SmallOrdersCardListsTheOrdersBelowTheThreshold()
        {
            using var session = new AppSession();
            session.Login(AppSession.Owner, AppSession.OwnerPassword);
            // A threshold of 3 counts only the $2.37 order as small, so the tile tapped below
            // reads "Ords < $3.00 1"; Dispose undoes the renamed KPI afterwards.
            Settings.SaveThreshold(session, "3");
            session.Screen.Back();
            session.Screen.Tap("Dashboard");
            Dashboard.ChooseDates(session, "12/14/2026", "12/14/2026");
            session.Screen.Tap("(Show All Stores)");
            session.Screen.Tap("row: Downtown");
            session.Screen.Tap("Ords < $3.00 1");
            var text = session.Shows("=== Orders ===", "row: 121405 | 12/14/2026 12:45", "PM | Kevin Brown | $2.37");
            Assert.Single(Dashboard.RowNames(text));
        }

        [Fact]
        public void AnOrdersRowOpensItsLinesAndTotals()
        {
            using var session = OpenDowntownOrders();
            session.Screen.Tap("row: 121404");
            // The lines add up to the subtotal: 17.98 + 11.98 + 9.00 = 38.96; 8% of that is
            // 3.1168, shown as 3.12, which gives 42.08.
            session.Shows("=== Order Details ===", "Order 121404 | Dine In", "2x Cheeseburger | $17.98", "2x Kids Meal | $11.98",
                "2x Milkshake | $9.00", "Subtotal | $38.96", "Tax | $3.12", "Delivery Fee | $0.00", "Total | $42.08");
        }

        [Fact]
        public void HomeFromTheOrderScreensGoesBackToTheHomeMenu()
        {
            using var session = OpenDowntownOrders();
            session.Screen.Tap("row: 121405");
            session.Screen.Tap("(Home)");
            session.Shows("=== Home ===", "Pat Lee");

            session.Screen.Tap("Dashboard");
            Dashboard.ChooseDates(session, "12/14/2026", "12/14/2026");
            session.Screen.Tap("(Show All Stores)");
            session.Screen.Tap("row: Downtown");
            session.Screen.Tap("Open Orders");
            session.Screen.Tap("(Home)");
            session.Shows("=== Home ===");
            // Back from Home lands on Login, so Home is the first page after logging in, whichever
            // order screen Home was tapped from.
            session.Screen.Back();
            session.Shows("=== Login ===");
        }
    }
}
