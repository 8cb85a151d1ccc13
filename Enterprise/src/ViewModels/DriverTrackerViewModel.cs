using Enterprise.Models;
using Enterprise.Models.DriverModels;
using Enterprise.Models.Enums;
using static Enterprise.Models.LoginModel;
using Enterprise.Models.Req;
using Enterprise.Models.Rsp;
using Enterprise.Views;
using MVVMHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using Utilities.UIHelpers;
using Xamarin.Forms;

namespace Enterprise.ViewModels
{
    /// <summary>
    /// View model for the driver tracker screen, switching between a KPI summary view and a detail
    /// view that lists orders, late orders or drivers for one selected store.
    /// </summary>
    public class DriverTrackerViewModel : CLENavigationViewModel<DeliveryDriverRsp>
    {
        //Timer for refreshing data.
        System.Timers.Timer autoRefresh;

        bool showAllNoStoreData;
        public bool ShowAllNoStoreData
        {
            get => showAllNoStoreData;
            set
            {
                SetAndNotify(ref showAllNoStoreData, value);
                OnPropertyChanged(nameof(NotShowAllNoStoreData));
            }
        }

        ///<summary>
        ///Object holds boolean for hiding No Data Found error
        ///</summary>
        public bool NotShowAllNoStoreData => !ShowAllNoStoreData;

        ///<summary>
        ///Object holds list of Drivers for this tracker.
        ///</summary>
        private List<DriverModel> driverList = new List<DriverModel>();
        public List<DriverModel> DriverList
        {
            get { return driverList; }
            set { SetAndNotify(ref driverList, value); }
        }

        ///<summary>
        ///Object holds boolean for showing the late indicator in the Order List (late indicator should not be on for Late list).
        ///</summary>
        bool hasLateOrders;
        public bool HasLateOrders
        {
            get { return hasLateOrders; }
            set { SetAndNotify(ref hasLateOrders, value); }
        }

        ///<summary>
        ///Object holds list of Orders for this tracker.
        ///</summary>
        List<DriverOrderPresentationModel> orderList;
        public List<DriverOrderPresentationModel> OrderList
        {
            get
            {
                // Reading the list resets HasLateOrders, so that flag only becomes true while the
                // late list is showing and has at least one order.
                HasLateOrders = false;
                if (IsDetailsOrderLateList)
                {
                    // In the late state this returns a new filtered list on every read, so the
                    // result is never the stored list, and it is null when no orders have been
                    // loaded.
                    var lateOrderList = this.orderList?.FindAll(order => { return order.IsLate; });
                    if (lateOrderList?.Count > 0)
                    {
                        HasLateOrders = true;
                    }
                    return lateOrderList;
                }
                return this.orderList;
            }
            set { SetAndNotify(ref orderList, value); }
        }

        ///<summary>
        ///Object holds list of Stores that are valid for this tracker.
        ///</summary>
        List<DriversStoresPresentationModel> storeList;
        public List<DriversStoresPresentationModel> StoreList
        {
            get { return storeList; }
            set { SetAndNotify(ref storeList, value); }
        }

        ///<summary>
        ///Object holds currently selected Store.
        ///</summary>
        DriversStoresPresentationModel selectedStore;
        public DriversStoresPresentationModel SelectedStore
        {
            get { return selectedStore; } 
            set { SetAndNotify(ref selectedStore, value); }
        }

        ///<summary>
        ///Object holds list of KPIs.
        ///</summary>
        List<DriverStatsPresentationModel> summaryListOfKPIs;
        public List<DriverStatsPresentationModel> SummaryListOfKPIs
        {
            get { return summaryListOfKPIs; }
            set { SetAndNotify(ref summaryListOfKPIs, value); }
        }

        ///<summary>
        ///Object holds currently selected Drver.
        ///</summary>
        DriverModel selectedDriver;
        public DriverModel SelectedDriver
        {
            get { return selectedDriver; }
            set { SetAndNotify(ref selectedDriver, value); }
        }

        ///<summary>
        ///Object holds status of whether or not the data is in 'KPI Summary Mode' or 'Detail Mode'.
        ///</summary>
        bool toggleSummary;
        public bool ToggleSummary
        {
            get { return toggleSummary; }
            set
            {
                SetAndNotify(ref toggleSummary, value);
                OnPropertyChanged(nameof(ToggleDetails));
            }
        }

        ///<summary>
        ///Object holds status of wether or not to toggle the details screen.
        ///</summary>
        public bool ToggleDetails => !ToggleSummary;

        ///<summary>
        ///Object holds the enums that represent the selected state of the details screen.
        ///</summary>
        DetailsStates detailsState;
        public DetailsStates DetailsState
        {
            get { return detailsState; }
            set
            {
                SetAndNotify(ref detailsState, value);
                // OrderList is re-notified for LATE and ORD because its getter filters by state;
                // DRV does not show orders, so it is not re-notified.
                switch (value)
                {
                    case DetailsStates.LATE:
                        StateLATESelected = true;
                        StateORDSelected = false;
                        StateDRVSelected = false;
                        OnPropertyChanged(nameof(OrderList));
                        break;
                    case DetailsStates.ORD:
                        StateORDSelected = true;
                        StateLATESelected = false;
                        StateDRVSelected = false;
                        OnPropertyChanged(nameof(OrderList));
                        break;
                    case DetailsStates.DRV:
                        StateDRVSelected = true;
                        StateLATESelected = false;
                        StateORDSelected = false;
                        break;
                }
                // Every derived visibility flag is raised after any state change, because each
                // depends on DetailsState alone.
                OnPropertyChanged(nameof(IsDetailsDriverList));
                OnPropertyChanged(nameof(NotIsDetailsDriverList));
                OnPropertyChanged(nameof(IsDetailsOrderList));
                OnPropertyChanged(nameof(IsDetailsOrderLateList));
            }
        }

        ///<summary>
        ///Object holds boolean store click for style changes on detail nav bar button for Orders.
        ///</summary>
        bool stateORDSelected;
        public bool StateORDSelected
        {
            get { return stateORDSelected; }
            set { SetAndNotify(ref stateORDSelected, value); }
        }

        ///<summary>
        ///Object holds boolean store click for style changes on detail nav bar button for Drivers.
        ///</summary>
        bool stateDRVSelected;
        public bool StateDRVSelected
        {
            get { return stateDRVSelected; }
            set { SetAndNotify(ref stateDRVSelected, value); }
        }

        ///<summary>
        ///Object holds boolean store click for style changes on detail nav bar button for Late.
        ///</summary>
        bool stateLATESelected;
        public bool StateLATESelected
        {
            get { return stateLATESelected; }
            set { SetAndNotify(ref stateLATESelected, value); }
        }

        ///<summary>
        ///Boolean that determines whether to show the order screen or the driver screen.
        ///</summary>
        public bool IsDetailsDriverList => DetailsState.Equals(DetailsStates.DRV) ? true : false;

        ///<summary>
        ///Boolean that determines whether not to show the order screen or the driver screen.
        ///</summary>
        public bool NotIsDetailsDriverList => !(DetailsState.Equals(DetailsStates.DRV) ? true : false);

        ///<summary>
        ///Boolean that determines whether to show the driver screen or the order screen.
        ///</summary>
        public bool IsDetailsOrderList => DetailsState.Equals(DetailsStates.ORD) ? true : false;

        ///<summary>
        ///Boolean that determines whether to show the late order screen or the order screen or the driver screen.
        ///</summary>
        public bool IsDetailsOrderLateList => DetailsState.Equals(DetailsStates.LATE) ? true : false;

        ///Sets the Store switcher command
        public ICommand SelectStoreCommand { get; set; }

        ///<summary>
        /// View Model constructor
        /// </summary>
        /// <param name="navigation"></param>
        /// <param name="validStores"></param>
        public DriverTrackerViewModel(INavigation navigation, List<DriversStoresPresentationModel> validStores) :
        base(navigation, App.Service.GetDriversAsync(new DeliveryDriverReq
        {
            BizDate = DateTime.Now,
            StoreNumber = validStores?.Count > 0 ? validStores.First().StoreNumber : 0
        }))
        {
            // The initial state is detail mode with the order list selected, so ToggleDetails is
            // true and the order tab is highlighted.
            ToggleSummary = false;
            DetailsState = DetailsStates.ORD;
            // The timer starts before the first response arrives; InitializeBindableProperties
            // then pauses it, and only a successful response with at least one driver turns it
            // back on.
            InitTimer();
            // With no valid stores, StoreList and SelectedStore stay null, and the first load was
            // requested for store 0.
            if (validStores?.Count > 0)
            {
                StoreList = validStores;
                SelectedStore = StoreList?.FirstOrDefault();
            }
        }

        ///<summary>
        ///Inherited method from ClENavagationViewModel
        ///Method that takes in the response from a service call and sets bindable properties to the returned information
        ///</summary>
        ///<param name="data">Incoming data to be placed into bindable properties</param>
        protected override void InitializeBindableProperties(DeliveryDriverRsp data)
        {
            // A null or failed first response leaves the timer running and the lists empty; only a
            // successful response is applied.
            if (data != null && data.Success)
            {
                GetDriversAndOrders(data);
            }
        }
        
        /// <summary>
        /// Nothing is awaited here, so the call runs synchronously. It is also the callback the map
        /// page invokes on return, and the null check keeps repeated calls from adding a second
        /// timer or handler.
        /// </summary>
        async Task InitTimer()
        {
            if (autoRefresh == null)
            {
                autoRefresh = new System.Timers.Timer();
                autoRefresh.Interval = 30000; //milliseconds
                // Elapsed fires on a thread-pool thread, so the refresh is handed to the UI thread,
                // where the property changes it raises belong.
                autoRefresh.Elapsed += (o, e) => { Device.BeginInvokeOnMainThread(() => RefreshDriversAndOrders(o, e)); };
                autoRefresh.Enabled = true;
            }
        }

        public void OnDestroy()
        {
            if (autoRefresh != null)
            {
                autoRefresh.Enabled = false;
                autoRefresh.Elapsed -= async (o, e) => { await RefreshDriversAndOrders(o, e); };
                autoRefresh.Dispose();
                autoRefresh = null;
            }
        }

        ///<summary>
        ///Method that sets up the bindable commands
        ///</summary>
        protected override void InitializeCommands()
        {
            // Each command built by the helper calls ChangeCanExecuteCommands, so every command's
            // CanExecute is re-evaluated together.
            var buttonHelper = new ButtonHelper(() => { ChangeCanExecuteCommands(); });
            // The two toggle commands are each enabled only in the mode they leave, so only one of
            // them is active at a time.
            ToggleSummaryCommand = buttonHelper.CreateAsyncCommand(() => { return SwitchToggle(); }, () => ToggleDetails);
            ToggleDetailsCommand = buttonHelper.CreateAsyncCommand(() => { return SwitchToggle(); }, () => ToggleSummary);
            SwitchDetails1StateCommand = buttonHelper.CreateAsyncCommand<DetailsStates>(SwitchDetailsStates);
            SwitchDetails2StateCommand = buttonHelper.CreateAsyncCommand<DetailsStates>(SwitchDetailsStates);
            SwitchDetails3StateCommand = buttonHelper.CreateAsyncCommand<DetailsStates>(SwitchDetailsStates);
            MapPreviewForDriverCommand = buttonHelper.CreateAsyncCommand(() => { return StartMapPreviewForDrivers(); });
            MapPreviewForAllOrdersCommand = buttonHelper.CreateAsyncCommand(() => { return StartMapPreviewForAllOrders(); });
            SelectStoreCommand = buttonHelper.CreateAsyncCommand(() => { return SelectStore(); });

        }
        private void ChangeCanExecuteCommands()
        {
            ((Command)ToggleSummaryCommand).ChangeCanExecute();
            ((Command)ToggleDetailsCommand).ChangeCanExecute();
            ((Command)SwitchDetails1StateCommand).ChangeCanExecute();
            ((Command)SwitchDetails2StateCommand).ChangeCanExecute();
            ((Command)SwitchDetails3StateCommand).ChangeCanExecute();
            ((Command)MapPreviewForDriverCommand).ChangeCanExecute();
            ((Command)MapPreviewForAllOrdersCommand).ChangeCanExecute();
            ((Command)SelectStoreCommand).ChangeCanExecute();
        }

        ///<summary>
        ///Tapped event that loads the drivers and orders of the selected Store.
        ///</summary>
        async Task SelectStore()
        {
            this.LoadingIsVisible = true;
            // SelectedStore is read without a null check; with an empty store list this call
            // throws.
            await GetDriversAndOrders(SelectedStore.StoreNumber);
            this.LoadingIsVisible = false;
        }

        ///<summary>
        ///Popup for custom domain
        ///</summary>
        async Task<string> GetCustomDomain()
        {
            return await Application.Current.MainPage.DisplayPromptAsync("Enter Custom Domain:", "", "Submit", "Cancel");
        }

        ///<summary>
        ///Tapped event that opens Driver chosen for the 'mini' map.
        ///</summary>
        public ICommand MapPreviewForDriverCommand { get; set; }
        async Task StartMapPreviewForDrivers()
        {
            this.LoadingIsVisible = true;

            // SelectedDriver is cleared only after the modal push completes, so the tapped row can
            // be selected again.
            await this.navigation.PushModalAsync(new DriverWebviewPage(SelectedDriver.EmpKey, SelectedStore.StoreNumber, SelectedDriver?.DriverName, 
                                                                            async () => { await InitTimer();}));
            SelectedDriver = null;
            this.LoadingIsVisible = false;
        }

        ///<summary>
        ///Tapped event that Opens all orders on the 'mini' map.
        ///</summary>
        public ICommand MapPreviewForAllOrdersCommand { get; set; }

        async Task StartMapPreviewForAllOrders()
        {
            this.LoadingIsVisible = true;
            // The -1 key and the empty name make the web view page open in all-orders mode instead
            // of single-driver mode.
            await this.navigation.PushModalAsync(new DriverWebviewPage(-1, SelectedStore.StoreNumber, "",
                                                                            async () => { await InitTimer(); }));
            this.LoadingIsVisible = false;
        }

        ///<summary>
        ///Click to toggle data screen between KPI Summary and Detail screens
        ///</summary>
        public ICommand ToggleSummaryCommand { get; set; }

        ///<summary>
        /// (Click to toggle data screen between KPI Summary and Detail screens)
        ///</summary>
        public ICommand ToggleDetailsCommand { get; set; }

        Task SwitchToggle()
        {
            ToggleSummary = !ToggleSummary;
            // This completes at once and exists only to fit the async command signature.
            return Task.Delay(0);
        }

        ///<summary>
        ///Click to switch details state to orders
        ///</summary>
        public ICommand SwitchDetails1StateCommand { get; set; }

        ///<summary>
        ///Click to switch details state to late orders
        ///</summary>
        public ICommand SwitchDetails2StateCommand { get; set; }

        ///<summary>
        ///Click to switch details state to drivers
        ///</summary>
        public ICommand SwitchDetails3StateCommand { get; set; }

        async Task SwitchDetailsStates(DetailsStates selectedState)
        {
            // Reselecting the current state is skipped, so no property-change notifications are
            // raised.
            if (DetailsState != selectedState)
                DetailsState = selectedState;
        }

        ///<summary>
        ///Method that gets Valid Stores
        ///</summary>
        List<DriversStoresPresentationModel> GetStoresList(List<StoreInfoModel> storelist)
        {
            var validStores = new List<DriversStoresPresentationModel>();
            if (storelist != null)
            {
                foreach (var store in storelist)
                {
                    // A store counts as valid only when its Status is 1 and its Licenses contain
                    // 2.
                    if (store.Status == 1 && store?.Licenses.Count > 0 && store.Licenses.Contains(2))
                    {
                        validStores.Add(new DriversStoresPresentationModel { StoreName = store.Name, StoreNumber = store.ID });
                    }
                }
            }
            return validStores;
        }

        ///<summary>
        ///Timer for refreshing the Driver Tracker screen
        ///</summary>
        ///<param name="o">Timer object</param>
        ///<param name="e">Timer event</param>
        async Task RefreshDriversAndOrders(Object o, ElapsedEventArgs e)
        {
            // This is not awaited, so the timer callback returns before the request finishes.
            GetDriversAndOrders(SelectedStore.StoreNumber);
        }

        bool SetDriversAndOrders(DeliveryDriverRsp rsp)
        {
            if (rsp != null && rsp.Success)
            {
                // With zero drivers the driver and order lists are emptied and the timer is not
                // re-enabled, but the KPIs are still replaced and the data panel is shown.
                if (rsp.Drivers.Count > 0)
                {
                    if (autoRefresh != null && !autoRefresh.Enabled)
                    {
                        autoRefresh.Enabled = true;
                    }
                    DriverList = rsp.Drivers;
                    // Each driver's count is its own Orders count; a driver whose Orders is null
                    // throws here.
                    rsp?.Drivers?.ForEach(driver => { driver.TotalOrderCount = driver.Orders.Count; });
                    var makeOrderList = new List<DriverOrderPresentationModel>();
                    DriverList.ForEach(driver =>
                    {
                        driver?.Orders?.ForEach(order =>
                        {
                            makeOrderList.Add(new DriverOrderPresentationModel(order) { DriverName = driver.DriverName, TotalOnRoadTime = (order.OnRoadTime) });
                            // A driver whose key is 0 takes the DriverKey of its first order, and
                            // later orders do not change it.
                            if (driver.DeliveryDriverKey == 0)
                            {
                                driver.DeliveryDriverKey = order.DriverKey;
                            }
                        });
                    });
                    OrderList = makeOrderList;
                }
                else
                {
                    DriverList = rsp.Drivers;
                    OrderList = new List<DriverOrderPresentationModel>();
                }
                SummaryListOfKPIs = GetKPIList(rsp);
                ShowAllNoStoreData = true;
                return true;
            }
            else
            {
                // Any failure stops auto refresh, and the timer starts again only after a later
                // successful load with at least one driver.
                if (autoRefresh != null && autoRefresh.Enabled)
                {
                    autoRefresh.Enabled = false;
                }
                ShowAllNoStoreData = false;
                // The fallback message is used only when the response is null or carries no
                // message.
                ErrorMessage = (rsp?.Message) ?? "No drivers dispatched";
                return false;
            }
        }

        bool GetDriversAndOrders(DeliveryDriverRsp rsp)
        {
            // The timer is paused before every load, so an Elapsed tick cannot start an
            // overlapping refresh while a response is being applied.
            if (autoRefresh != null && autoRefresh.Enabled)
            {
                autoRefresh.Enabled = false;
            }

            return SetDriversAndOrders(rsp);
        }

        async Task<bool> GetDriversAndOrders(int storeNumber)
        {
            if (autoRefresh != null && autoRefresh.Enabled)
            {
                autoRefresh.Enabled = false;
            }

            // Refreshes use DateTime.Today at midnight, while the first load in the constructor
            // used DateTime.Now.
            var driverReq = new DeliveryDriverReq { StoreNumber = storeNumber, BizDate = DateTime.Today };
            var rsp = await App.Service.GetDriversAsync(driverReq);
            return SetDriversAndOrders(rsp);
        }

        ///<summary>
        /// Method that parses incoming KPI data
        ///</summary>
        ///<param name="rsp">Incoming response from service call</param>
        List<DriverStatsPresentationModel> GetKPIList(DeliveryDriverRsp rsp)
        {
            var getSummaryStats = new List<DriverStatsPresentationModel>();
            // rsp.KPIs is expected to be non-null; this runs for every successful response,
            // including one with no drivers.
            foreach (var kpi in rsp.KPIs)
            {
                getSummaryStats.Add(new DriverStatsPresentationModel { KPIName = kpi.KPIName, KPIValue = kpi.KPIValue, KPIType = kpi.KPIType.ToString() });
            }
            return getSummaryStats;
        }
    }
}
