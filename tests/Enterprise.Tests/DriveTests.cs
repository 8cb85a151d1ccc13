using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Enterprise.Models.DriverModels;
using Enterprise.Views;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The driver tracker behind the Drive licence check (which no store passes; LoginTests shows
    /// the refusal): each test opens DriverTrackerPage from Home with the store list the check
    /// would hand on. Drivers in data.json: Tom Fisher and Nina Patel at Downtown (101), Ben
    /// Carter at Airport (103), none at Riverside (102); their trips depend on the time of day, so
    /// only drivers are asserted.
    /// </summary>
    public class DriveTests
    {
        static DriversStoresPresentationModel Store(int number, string name) =>
            new DriversStoresPresentationModel { StoreNumber = number, StoreName = name };

        static AppSession OpenTracker(params DriversStoresPresentationModel[] stores)
        {
            var session = new AppSession();
            session.Login(AppSession.Owner, AppSession.OwnerPassword);
            session.Screen.Invoke(() => session.Screen.CurrentPage.Navigation.PushAsync(new DriverTrackerPage(stores.ToList())));
            session.Screen.Settle();
            return session;
        }

        [Fact]
        public void TrackerShowsTheFirstStoresDriversTogglesSummaryAndSwitchesStores()
        {
            using var session = OpenTracker(Store(101, "Downtown"), Store(103, "Airport"));
            session.Shows("=== Drive ===", "Store pick: Downtown from [Downtown | Airport]", "(Summary)", "(Details) [disabled]");
            session.Screen.Tap("(Drivers)");
            var text = session.Shows("row: Tom Fisher", "row: Nina Patel");

            session.Screen.Tap("(Summary)");
            text = session.Shows("row: Drivers | 2 | Normal", "row: Orders", "row: Late Orders", "(Summary) [disabled]");
            Assert.DoesNotContain("Tom Fisher", text);

            session.Screen.Type("Store pick", "Airport");
            session.Shows("Store pick: Airport", "row: Drivers | 1 | Normal");
            session.Screen.Tap("(Details)");
            text = session.Shows("row: Ben Carter");
            Assert.DoesNotContain("Tom Fisher", text);
            session.Screen.Back();
        }

        [Fact]
        public void StoreWithoutDriversShowsTheServersMessageInsteadOfTheLists()
        {
            using var session = OpenTracker(Store(101, "Downtown"), Store(102, "Riverside"));
            session.Screen.Type("Store pick", "Riverside");
            var text = session.Shows("No data found.", "No drivers dispatched at Riverside on " + DateTime.Today.ToString("MM-dd-yyyy"));
            Assert.DoesNotContain("(Summary)", text);
            Assert.DoesNotContain("row:", text);
            session.Screen.Back();
        }

        [Fact]
        public void DriverMapOpensWithTheDriversUrlAndBackReturnsToTheTracker()
        {
            using var session = OpenTracker(Store(101, "Downtown"));
            session.Screen.Tap("(Drivers)");
            session.Screen.Tap("row: Tom Fisher");
            session.Shows("=== Map ===", "Tom Fisher", "web: http://drivemap.example/GMap/MOB_GET_DriveMapView?DriverEmpID=1004&GarsafenID=101&RequestType=0");
            session.Screen.Tap("(Back)");
            session.Shows("=== Drive ===", "row: Tom Fisher");
            session.Screen.Back();
        }

        /// <summary>
        /// Riverside's first answer (no drivers) leaves the lists empty with no message; the next
        /// 30 s refresh shows the server's message, raising its changes on the main thread as bound
        /// views need. The refresh stops while the map covers the tracker, and the map's Back
        /// starts it again.
        /// </summary>
        [Fact]
        public void TrackerRefreshesEvery30SecondsWhileShownAndTheAllOrdersMapPausesIt()
        {
            string message = "No drivers dispatched at Riverside on " + DateTime.Today.ToString("MM-dd-yyyy");
            using var session = OpenTracker(Store(102, "Riverside"));
            Assert.DoesNotContain(message, session.Shows("No data found."));
            bool changedOffMainThread = false;
            session.Screen.Invoke(() => ((INotifyPropertyChanged)session.Screen.CurrentPage.BindingContext).PropertyChanged +=
                (o, e) => changedOffMainThread |= Xamarin.Forms.Device.IsInvokeRequired);

            session.Screen.Tap("(All orders map)");
            session.Shows("=== Map ===", "All orders", "web: http://drivemap.example/GMap/MOB_GET_DriveMapView?GarsafenID=102&RequestType=1");
            Thread.Sleep(32000);
            session.Screen.Tap("(Back)");
            Assert.DoesNotContain(message, session.Shows("=== Drive ===", "No data found."));

            Thread.Sleep(31000);
            session.Screen.Settle();
            session.Shows(message);
            Assert.False(changedOffMainThread);
            session.Screen.Back();
        }
    }
}
