/*
 * Drives a sales breakdown screen in which the user ticks stores and a date range, then views
 * sales split by time of day, order type, category and day part. GetSalesReport sends the ticked
 * store numbers and dates to LoadFormattedData, which makes four service calls and merges their
 * results into one SalesBreakdownPresentationModel that is handed to the base class's LoadData.
 * InitializeBindableProperties fills the bound lists from that model and also splits every list by
 * AboveStoreID into storesBreakdown, so SelectStoreBreakdown can later swap the lists to a single
 * store's rows without a new request. The shared selectedStoreNumbers list links these steps:
 * SelectStore keeps it, the report command's enabled state reads its count, the per-store
 * dictionary is keyed by it, and GetStoreIdFromName falls back to its first entry. Selected-state
 * flags for the time intervals and tabs are kept mutually exclusive, and each change re-queries
 * the matching commands' CanExecute.
 */
using Enterprise.Models;
using Enterprise.Services;
using static Enterprise.Services.Service;
using Enterprise.Views;
using MVVMHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Utilities;
using Utilities.UIHelpers;
using Xamarin.Forms;

namespace Enterprise.ViewModels
{
    /// <summary>
    /// Break down of sales information grouped by store/time,order type ,category, day part.
    /// </summary>
    internal sealed class SalesBreakdownViewModel : CLENavigationViewModel<SalesBreakdownPresentationModel>
    {
        #region Fields
        #region Private
        // List of stores to aggregate breakdown info
        private Dictionary<int , BreakdownObj> storesBreakdown = new Dictionary<int , BreakdownObj>();

        // List of Selected stores
        private List<int> selectedStoreNumbers = new List<int>();

        /// <summary>
        /// Store used by the order drill-downs in SelectDayPart and SelectOrderType; only
        /// SelectStoreBreakdown assigns it, so until then it keeps the int default of 0.
        /// </summary>
        private int storeNumber;

        /// <summary>
        /// The three time-granularity lists are held side by side so that switching intervals only
        /// repoints CurrentDisplayedTimeIntervalList at one of them, with no reload.
        /// </summary>
        private List<SalesByTimePresentationModel.SalesObj> salesByQuarterHourData;

        private List<SalesByTimePresentationModel.SalesObj> salesByHalfHourData;

        private List<SalesByTimePresentationModel.SalesObj> salesByHourData;

        private List<SalesByOrderTypePresentationModel.SalesObj> salesByOrderTypeData;

        private List<SalesByCategoryPresentationModel.CategoryPresentationObj> salesByCategoryData;

        private List<SalesByDayPartPresentationModel.DayPartPresentationObj> salesByDayPartData;

        /// <summary>
        /// Starts true, but the constructor sets BreakdownIsVisible to false so the options panel
        /// is shown first.
        /// </summary>
        private bool breakdownIsVisible = true;

        private bool reportsOptionsIsVisible;

        private bool isReportsView;

        private bool updatedInfoIsVisible = true;

        private bool storeBreakdownPickerIsVisible;

        // List of stores
        private List<Store> stores = new List<Store>();

        // List of store names selected for sales breakdown
        private List<string> selectedStoreNames;

        // Store that was selected
        private string selectedBreakdownStore;

        private List<SalesByTimePresentationModel.SalesObj> currentDisplayedTimeIntervalList;

        private bool categoryDataNotAvailable;

        private bool dayPartDataNotAvailable;

        private bool orderTypeDataNotAvailable;

        private bool timeDataNotAvailable;

        /// <summary>
        /// The time tab is the one shown first; SetCurrentTabShown keeps exactly one of these four
        /// flags true.
        /// </summary>
        private bool salesByTimeIsCurrentPage = true;

        private bool salesByOrderTypeIsCurrentPage;

        private bool salesByCategoryIsCurrentPage;

        private bool salesByDayPartIsCurrentPage;

        private SalesByDayPartPresentationModel.DayPartPresentationObj selectedDayPart;

        private SalesByOrderTypePresentationModel.SalesObj selectedOrderType;

        /// <summary>
        /// Together with halfIsSelected and hourIsSelected this is kept one-hot by
        /// SetTimeIntervalSelected, and each flag disables its own interval command.
        /// </summary>
        private bool quarterIsSelected;

        private bool halfIsSelected;

        // Default is hour
        private bool hourIsSelected = true;

        // Reports section
        private DateTime currentBizDate = DateTime.Now.Hour < 7 ? DateTime.Today.AddDays(-1) : DateTime.Today;

        /// <summary>
        /// Start and end both default to the same business day but come from DateTime.Now, so
        /// unlike currentBizDate they keep the current time of day.
        /// </summary>
        private DateTime selectedStartDate = DateTime.Now.Hour < 7 ? DateTime.Now.AddDays(-1) : DateTime.Now;

        private DateTime selectedEndDate = DateTime.Now.Hour < 7 ? DateTime.Now.AddDays(-1) : DateTime.Now;

        /// <summary>
        /// Backing value for SelectedRow; its setter only ever writes null here.
        /// </summary>
        public object selectedRow;
        #endregion

        #region Public
        /// <summary>
        /// Bound through SelectedStore; the view sets it when a store row is tapped, and
        /// SelectStore reads it and then clears it.
        /// </summary>
        public Store selectedStore;
        #endregion
        #endregion

        #region Properties
        #region Navigate to List (Glance)
        /// <summary>
        /// Only this class assigns this list: InitializeBindableProperties sets it to the combined
        /// rows and SelectStoreBreakdown to one store's rows; the half-hour and hour lists below
        /// follow the same pattern.
        /// </summary>
        public List<SalesByTimePresentationModel.SalesObj> SalesByQuarterHourData
        {
            get
            {
                return salesByQuarterHourData;
            }
            private set
            {
                salesByQuarterHourData = value;
                OnPropertyChanged(nameof(SalesByQuarterHourData));
            }
        }

        public List<SalesByTimePresentationModel.SalesObj> SalesByHalfHourData
        {
            get
            {
                return salesByHalfHourData;
            }
            private set
            {
                salesByHalfHourData = value;
                OnPropertyChanged(nameof(SalesByHalfHourData));
            }
        }

        public List<SalesByTimePresentationModel.SalesObj> SalesByHourData
        {
            get
            {
                return salesByHourData;
            }
            private set
            {
                salesByHourData = value;
                OnPropertyChanged(nameof(SalesByHourData));
            }
        }

        /// <summary>
        /// Bound list of order-type rows; it is also the source for SelectedOrderType when a row is
        /// picked for drill-down.
        /// </summary>
        public List<SalesByOrderTypePresentationModel.SalesObj> SalesByOrderTypeData
        {
            get
            {
                return salesByOrderTypeData;
            }
            set
            {
                salesByOrderTypeData = value;
                OnPropertyChanged(nameof(SalesByOrderTypeData));
            }
        }

        public List<SalesByCategoryPresentationModel.CategoryPresentationObj> SalesByCategoryData
        {
            get
            {
                return salesByCategoryData;
            }
            set
            {
                salesByCategoryData = value;
                OnPropertyChanged(nameof(SalesByCategoryData));
            }
        }

        public List<SalesByDayPartPresentationModel.DayPartPresentationObj> SalesByDayPartData
        {
            get
            {
                return salesByDayPartData;
            }
            set
            {
                salesByDayPartData = value;
                OnPropertyChanged(nameof(SalesByDayPartData));
            }
        }
        #endregion

        /// <summary>
        /// Filled once in the constructor from the login store list, with one row per store and all
        /// rows unselected.
        /// </summary>
        public List<Store> Stores
        {
            get
            {
                return stores;
            }
            set
            {
                stores = value;
                OnPropertyChanged(nameof(Stores));
            }
        }

        public bool ReportsOptionsIsVisible
        {
            get
            {
                return reportsOptionsIsVisible;
            }
            set
            {
                reportsOptionsIsVisible = value;
                OnPropertyChanged(nameof(ReportsOptionsIsVisible));
            }
        }

        public bool BreakdownIsVisible
        {
            get
            {
                return breakdownIsVisible;
            }
            set
            {
                breakdownIsVisible = value;
                OnPropertyChanged(nameof(BreakdownIsVisible));
            }
        }

        public bool IsReportsView
        {
            get
            {
                return isReportsView;
            }
            set
            {
                isReportsView = value;
                OnPropertyChanged(nameof(IsReportsView));
            }
        }

        /// <summary>
        /// True only when a report covers more than one store and the reports view is active; see
        /// GetSalesReport.
        /// </summary>
        public bool StoreBreakdownPickerIsVisible
        {
            get
            {
                return storeBreakdownPickerIsVisible;
            }
            set
            {
                storeBreakdownPickerIsVisible = value;
                OnPropertyChanged(nameof(StoreBreakdownPickerIsVisible));
            }
        }

        /// <summary>
        /// Names of the ticked stores, listed in the order of Stores rather than the order in which
        /// they were ticked; they are the choices in the per-store picker.
        /// </summary>
        public List<string> SelectedStoreNames
        {
            get
            {
                return selectedStoreNames;
            }
            set
            {
                selectedStoreNames = value;
                OnPropertyChanged(nameof(SelectedStoreNames));
            }
        }

        /// <summary>
        /// Name chosen in the per-store picker; SelectStoreBreakdownCommand turns it back into a
        /// store number through GetStoreIdFromName.
        /// </summary>
        public string SelectedBreakdownStore
        {
            get
            {
                return selectedBreakdownStore;
            }
            set
            {
                selectedBreakdownStore = value;
                OnPropertyChanged(nameof(SelectedBreakdownStore));
            }
        }

        /// <summary>
        /// GetSalesReport sets this to false before it loads data.
        /// </summary>
        public bool UpdatedInfoIsVisible
        {
            get
            {
                return updatedInfoIsVisible;
            }
            set
            {
                updatedInfoIsVisible = value;
                OnPropertyChanged(nameof(UpdatedInfoIsVisible));
            }
        }

        public string StoreName
        {
            get;
            set;
        }

        public string LastUpdated
        {
            get;
            set;
        }

        /// <summary>
        /// The constructor sets this to false; nothing else in this class changes it.
        /// </summary>
        public bool IsCurrentBizDate
        {
            get;
            private set;
        }

        /// <summary>
        /// Points at the same list object as one of the three interval properties, not at a copy;
        /// the interval commands and SelectStoreBreakdown repoint it.
        /// </summary>
        public List<SalesByTimePresentationModel.SalesObj> CurrentDisplayedTimeIntervalList
        {
            get
            {
                return currentDisplayedTimeIntervalList;
            }
            private set
            {
                currentDisplayedTimeIntervalList = value;
                OnPropertyChanged(nameof(CurrentDisplayedTimeIntervalList));
            }
        }

        /// <summary>
        /// Set by InitializeBindableProperties when the category list is null or empty; the three
        /// flags below work the same way for their own lists.
        /// </summary>
        public bool CategoryDataNotAvailable
        {
            get
            {
                return categoryDataNotAvailable;
            }
            set
            {
                categoryDataNotAvailable = value;
                OnPropertyChanged(nameof(CategoryDataNotAvailable));
            }
        }

        public bool DayPartDataNotAvailable
        {
            get
            {
                return dayPartDataNotAvailable;
            }
            set
            {
                dayPartDataNotAvailable = value;
                OnPropertyChanged(nameof(DayPartDataNotAvailable));
            }
        }

        public bool OrderTypeDataNotAvailable
        {
            get
            {
            return orderTypeDataNotAvailable;
            }
            set
            {
                orderTypeDataNotAvailable = value;
                OnPropertyChanged(nameof(OrderTypeDataNotAvailable));
            }
        }

        /// <summary>
        /// For this flag only the quarter-hour list is checked, even though three time lists are
        /// loaded.
        /// </summary>
        public bool TimeDataNotAvailable
        {
            get
            {
                return timeDataNotAvailable;
            }
            set
            {
                timeDataNotAvailable = value;
                OnPropertyChanged(nameof(TimeDataNotAvailable));
            }
        }

        public bool SalesByTimeIsCurrentPage
        {
            get
            {
                return salesByTimeIsCurrentPage;
            }
            set
            {
                salesByTimeIsCurrentPage = value;
                OnPropertyChanged(nameof(SalesByTimeIsCurrentPage));
            }
        }

        public bool SalesByOrderTypeIsCurrentPage
        {
            get
            {
                return salesByOrderTypeIsCurrentPage;
            }
            set
            {
                salesByOrderTypeIsCurrentPage = value;
                OnPropertyChanged(nameof(SalesByOrderTypeIsCurrentPage));
            }
        }

        public bool SalesByCategoryIsCurrentPage
        {
            get
            {
                return salesByCategoryIsCurrentPage;
            }
            set
            {
                salesByCategoryIsCurrentPage = value;
                OnPropertyChanged(nameof(SalesByCategoryIsCurrentPage));
            }
        }

        public bool SalesByDayPartIsCurrentPage
        {
            get
            {
                return salesByDayPartIsCurrentPage;
            }
            set
            {
                salesByDayPartIsCurrentPage = value;
                OnPropertyChanged(nameof(SalesByDayPartIsCurrentPage));
            }
        }

        /// <summary>
        /// Two-way selection from the day-part list; SelectDayPart reads it and then resets it to
        /// null.
        /// </summary>
        public SalesByDayPartPresentationModel.DayPartPresentationObj SelectedDayPart
        {
            get
            {
                return selectedDayPart;
            }
            set
            {
                selectedDayPart = value;
                OnPropertyChanged(nameof(SelectedDayPart));
            }
        }

        public SalesByOrderTypePresentationModel.SalesObj SelectedOrderType
        {
            get
            {
                return selectedOrderType;
            }
            set
            {
                selectedOrderType = value;
                OnPropertyChanged(nameof(SelectedOrderType));
            }
        }

        public bool QuarterIsSelected
        {
            get
            {
                return quarterIsSelected;
            }
            set
            {
                quarterIsSelected = value;
                OnPropertyChanged(nameof(QuarterIsSelected));
            }
        }

        public bool HalfIsSelected
        {
            get
            {
                return halfIsSelected;
            }
            set
            {
                halfIsSelected = value;
                OnPropertyChanged(nameof(HalfIsSelected));
            }
        }

        public bool HourIsSelected
        {
            get
            {
                return hourIsSelected;
            }
            set
            {
                hourIsSelected = value;
                OnPropertyChanged(nameof(HourIsSelected));
            }
        }

        /// <summary>
        /// The setter discards the incoming value and stores null, so any row the view selects is
        /// cleared at once and raises a change notification.
        /// </summary>
        public object SelectedRow
        {
            get
            {
                return selectedRow;
            }
            set
            {
                selectedRow = null;
                OnPropertyChanged(nameof(SelectedRow));
            }
        }

        public Store SelectedStore
        {
            get
            {
                return selectedStore;
            }
            set
            {
                selectedStore = value;
                OnPropertyChanged(nameof(SelectedStore));
            }
        }

        /// <summary>
        /// MinimumEndDate is also announced because the end picker's lower bound is the selected
        /// start date.
        /// </summary>
        public DateTime SelectedStartDate
        {
            get
            {
                return selectedStartDate;
            }
            set
            {
                selectedStartDate = value;
                OnPropertyChanged(nameof(SelectedStartDate));
                OnPropertyChanged(nameof(MinimumEndDate));
            }
        }

        /// <summary>
        /// Start dates may go back one year from the business date; for example, if the business
        /// date is 10 March, the earliest start is 10 March of the year before.
        /// </summary>
        public DateTime MinimumStartDate
        {
            get
            {
                return currentBizDate.AddYears(-1);
            }
        }

        /// <summary>
        /// Tied to the selected end date so the start picker cannot go past it; the SelectedEndDate
        /// setter raises the change for this property.
        /// </summary>
        public DateTime MaximumStartDate
        {
            get
            {
                return SelectedEndDate;
            }
        }

        public DateTime SelectedEndDate
        {
            get
            {
                return selectedEndDate;
            }
            set
            {
                selectedEndDate = value;
                OnPropertyChanged(nameof(SelectedEndDate));
                OnPropertyChanged(nameof(MaximumStartDate));
            }
        }

        public DateTime MinimumEndDate
        {
            get
            {
                return SelectedStartDate;
            }
        }

        /// <summary>
        /// The end picker cannot pass the current business date, which is at midnight because
        /// currentBizDate comes from DateTime.Today.
        /// </summary>
        public DateTime MaximumEndDate
        {
            get
            {
                return currentBizDate;
            }
        }

        public ICommand QuarterHourTimeIntervalCommand
        {
            get;
            private set;
        }
        #endregion

        #region private method(s)
        /// <summary>
        /// Repoints the displayed list first and then updates the flags, which disables this
        /// command and enables the other two interval commands.
        /// </summary>
        private void ChangeDisplayedTimeIntervalDataToQuarterHour()
        {
            CurrentDisplayedTimeIntervalList = SalesByQuarterHourData;
            SetTimeIntervalSelected(TimeInterval.QuarterHour);
        }

        public ICommand HalfHourTimeIntervalCommand
        {
            get;
            private set;
        }
        #endregion

        #region private method(s)
        private void ChangeDisplayedTimeIntervalDataToHalfHour()
        {
            CurrentDisplayedTimeIntervalList = SalesByHalfHourData;
            SetTimeIntervalSelected(TimeInterval.HalfHour);
        }

        public ICommand HourTimeIntervalCommand
        {
            get;
            private set;
        }
        #endregion

        #region private method(s)
        private void ChangeDisplayedTimeIntervalDataToHour()
        {
            CurrentDisplayedTimeIntervalList = SalesByHourData;
            SetTimeIntervalSelected(TimeInterval.Hour);
        }

        public ICommand SelectDayPartCommand
        {
            get;
            private set;
        }
        #endregion

        #region private method(s)
        /// <summary>
        /// The null guard returns when nothing is selected, including the change caused by the
        /// reset at the end of this method.
        /// </summary>
        private async System.Threading.Tasks.Task SelectDayPart()
        {
            if (SelectedDayPart == null)
            {
                return;
            }

            // Opens the filtered orders page for the current storeNumber and date range; the
            // service call's result is passed straight to the page rather than awaited here.
            await navigationHelper.NavigateTo(new OrdersPage(storeNumber , isFilteredOrder: true , orders: App.Service.GetOrderInfoByDayPartAsync(storeNumber , SelectedStartDate , SelectedEndDate , selectedDayPart.DayPart)));

            // Unselect current selected section after navigating to prevent abrupt selection
            SelectedDayPart = null;
        }

        public ICommand SelectOrderTypeCommand
        {
            get;
            private set;
        }
        #endregion

        #region private method(s)
        /// <summary>
        /// Works like SelectDayPart, but filters orders by the selected order type's OrdType.
        /// </summary>
        async System.Threading.Tasks.Task SelectOrderType()
        {
            if (SelectedOrderType == null)
            {
                return;
            }

            await navigationHelper.NavigateTo(new OrdersPage(storeNumber , isFilteredOrder: true , App.Service.GetOrderInfoByOrderTypeAsync(storeNumber , SelectedStartDate , SelectedEndDate , SelectedOrderType.OrdType)));

            // Unselect current selected section after navigating to prevent abrupt selection
            SelectedOrderType = null;
        }

        public ICommand SelectStoreCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Toggles one store in or out of the report. ShowSelected is read before it is flipped, so
        /// a ticked store is removed and an unticked one added, which keeps selectedStoreNumbers
        /// free of repeats as long as only this method changes ShowSelected.
        /// </summary>
        private void SelectStore()
        {
            if (SelectedStore == null)
            {
                return;
            }

            if (SelectedStore.ShowSelected)
            {
                selectedStoreNumbers.Remove(SelectedStore.StoreNumber);
            }
            else
            {
                selectedStoreNumbers.Add(SelectedStore.StoreNumber);
            }

            ((Command)GetSalesReportsCommand).ChangeCanExecute();
            SelectedStore.ShowSelected = !SelectedStore.ShowSelected;

            // Clearing the binding lets the same row be tapped again to untick it.
            SelectedStore = null;
        }

        public ICommand GetSalesReportsCommand
        {
            get;
            private set;
        }
        #endregion

        #region private method(s)
        /// <summary>
        /// Builds and shows a report for the ticked stores over the selected dates, then switches
        /// the screen from the options panel to the breakdown.
        /// </summary>
        async System.Threading.Tasks.Task GetSalesReport()
        {
            // Hide in case it reappears due to updating not complete
            UpdatedInfoIsVisible = false;

            // The per-store picker is only useful when there is more than one store to choose
            // between.
            StoreBreakdownPickerIsVisible = selectedStoreNumbers.Count > 1 && IsReportsView;
            SelectedStoreNames = Stores.Where(x => x.ShowSelected).Select(x => x.StoreName).ToList();

            // Wraps each selected store number in an IntegerTableTypes with ID set, which is the
            // shape the service calls take.
            List<IntegerTableTypes> stores = new List<IntegerTableTypes>();

            foreach (int id in selectedStoreNumbers)
            {
                IntegerTableTypes store = new IntegerTableTypes();
                store.ID = id;
                stores.Add(store);
            }

            await LoadData(LoadFormattedData(SelectedStartDate , SelectedEndDate , stores));
            // The command can only run with at least one store ticked, so index 0 exists; it is
            // the first ticked store in Stores order, which can differ from the first entry of
            // selectedStoreNumbers.
            SelectedBreakdownStore = SelectedStoreNames[0];

            ReportsOptionsIsVisible = false;
            BreakdownIsVisible = true;

            // Sends the new visibility, which is true here, to any MessagingCenter subscriber
            // listening for "ToolbarItemBool" from this view model.
            MessagingCenter.Send(this , "ToolbarItemBool" , BreakdownIsVisible);
        }

        public ICommand SelectStoreBreakdownCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Makes the four service calls one after another, each awaited before the next begins, and
        /// combines their results into a single model.
        /// </summary>
        private static async System.Threading.Tasks.Task<SalesBreakdownPresentationModel> LoadFormattedData(DateTime startDate , DateTime endDate , List<IntegerTableTypes> storeNumbers)
        {
            SalesBreakdownPresentationModel salesBreakdownInfo = new SalesBreakdownPresentationModel();

            // Sales by Time
            salesBreakdownInfo.SalesByTime = await App.Service.GetSalesDataByTimeAsync(startDate , endDate , storeNumbers);

            // Sales by Order Type
            salesBreakdownInfo.SalesByOrderType = await App.Service.GetSalesByOrdTypeAsync(startDate , endDate , storeNumbers);

            // Sales by Category
            salesBreakdownInfo.SalesByCategory = await App.Service.GetSalesByCategoryAsync(startDate , endDate , storeNumbers);

            // Sales by Day Part
            salesBreakdownInfo.SalesByDayPart = await App.Service.GetSalesByDayPartAsync(startDate , endDate , storeNumbers);

            // The combined Value is true if any of the four results is true; for example, if only
            // the category call returns true, the whole model is true.
            salesBreakdownInfo.Value =  salesBreakdownInfo.SalesByTime.Value || salesBreakdownInfo.SalesByOrderType.Value || salesBreakdownInfo.SalesByDayPart.Value || salesBreakdownInfo.SalesByCategory.Value;
            // Only the time result's Message is kept; messages from the other three calls are
            // dropped.
            salesBreakdownInfo.Message = salesBreakdownInfo.SalesByTime.Message;

            return salesBreakdownInfo;
        }

        /// <summary>
        /// Passed to ButtonHelper in InitializeCommands as its callback.
        /// </summary>
        void ChangeCanExecuteCommands()
        {
            ((Command)GetSalesReportsCommand).ChangeCanExecute();
        }

        /// <summary>
        /// Splits each combined list into one entry per store: every list is grouped by
        /// AboveStoreID, then a BreakdownObj is built for each selected store number. A store with
        /// no rows in a list gets null for that part; for example, with stores 101 and 205 ticked
        /// and category rows only for 101, store 205's StoreCategories is null.
        /// </summary>
        private Dictionary<int , BreakdownObj> ConstructStoresBreakdownDictionary(SalesBreakdownPresentationModel model)
        {
            Dictionary<int , BreakdownObj> storesBreakdown = new Dictionary<int , BreakdownObj>();
            // GroupBy needs non-null sources, so all six lists read here must exist when this
            // runs.
            Dictionary<int , List<SalesByCategoryPresentationModel.CategoryPresentationObj>> storesCategories = model.SalesByCategory.CategoriesList.GroupBy(x => x.AboveStoreID).ToDictionary(x => x.Key , x => x.ToList());
            Dictionary<int , List<SalesByDayPartPresentationModel.DayPartPresentationObj>> storesDayParts = model.SalesByDayPart.DayPartsList.GroupBy(x => x.AboveStoreID).ToDictionary(x => x.Key , x => x.ToList());
            Dictionary<int , List<SalesByOrderTypePresentationModel.SalesObj>> storesOrderTypes = model.SalesByOrderType.DataObjList.GroupBy(x => x.AboveStoreID).ToDictionary(x => x.Key , x => x.ToList());
            Dictionary<int , List<SalesByTimePresentationModel.SalesObj>> storesQuarterHour = model.SalesByTime.QuarterHourDataObjList.GroupBy(x => x.AboveStoreID).ToDictionary(x => x.Key , x => x.ToList());
            Dictionary<int , List<SalesByTimePresentationModel.SalesObj>> storesHalfHour = model.SalesByTime.HalfHourDataObjList.GroupBy(x => x.AboveStoreID).ToDictionary(x => x.Key , x => x.ToList());
            Dictionary<int , List<SalesByTimePresentationModel.SalesObj>> storesHour = model.SalesByTime.HourDataObjList.GroupBy(x => x.AboveStoreID).ToDictionary(x => x.Key , x => x.ToList());

            // Dictionary.Add throws on a repeated key, so this relies on each store number
            // appearing only once in selectedStoreNumbers.
            foreach (int id in selectedStoreNumbers)
            {
                BreakdownObj breakdown = new BreakdownObj();

                BreakdownObj.StoreTimeInvervals timeIntervals = new BreakdownObj.StoreTimeInvervals();
                timeIntervals.QuarterHourTime = storesQuarterHour.ContainsKey(id) ? storesQuarterHour[id] : null;
                timeIntervals.HalfHourTime = storesHalfHour.ContainsKey(id) ? storesHalfHour[id] : null;
                timeIntervals.HourTime = storesHour.ContainsKey(id) ? storesHour[id] : null;

                breakdown.StoreTimeSales = timeIntervals;
                breakdown.StoreOrderTypes = storesOrderTypes.ContainsKey(id) ? storesOrderTypes[id] : null;
                breakdown.StoreDayParts = storesDayParts.ContainsKey(id) ? storesDayParts[id] : null;
                breakdown.StoreCategories = storesCategories.ContainsKey(id) ? storesCategories[id] : null;

                storesBreakdown.Add(id , breakdown);
            }

            return storesBreakdown;
        }
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Initializes a new instance of the SalesBreakdownViewModel class.
        /// </summary>
        /// <param name="navigation">Navigation used by the page.</param>
        /// <param name="stores">Stores that can be selected for the breakdown.</param>
        public SalesBreakdownViewModel(INavigation navigation , List<LoginModel.StoreInfoModel> stores) : base(navigation)
        {
            // Opens in reports mode with the options panel shown and the breakdown hidden.
            IsCurrentBizDate = false;
            ReportsOptionsIsVisible = true;
            BreakdownIsVisible = false;
            IsReportsView = true;

            // Copies each login store into a selectable row, starting unselected.
            foreach (LoginModel.StoreInfoModel store in stores)
            {
                Store s = new Store();
                s.StoreNumber = store.ID;
                s.StoreName = store.Name;
                s.ShowSelected = false;
                Stores.Add(s);
            }
        }
        #endregion

        #region Initialization(s)
        /// <summary>
        /// Intialize all commands on the page.
        /// </summary>
        protected override void InitializeCommands()
        {
            // The helper gets a callback that refreshes the report command's CanExecute.
            ButtonHelper btnHelper = new ButtonHelper(() =>
            {
                ChangeCanExecuteCommands();
            });

            // Each interval command is disabled while its own interval is the one shown, so
            // tapping the active interval does nothing.
            QuarterHourTimeIntervalCommand = new Command(() => ChangeDisplayedTimeIntervalDataToQuarterHour() , () => !QuarterIsSelected);
            HalfHourTimeIntervalCommand = new Command(() => ChangeDisplayedTimeIntervalDataToHalfHour() , () => !HalfIsSelected);
            HourTimeIntervalCommand = new Command(() => ChangeDisplayedTimeIntervalDataToHour() , () => !HourIsSelected);
            // The tab commands receive a ScrollView argument, but ShowSelectedTab uses only the
            // tab value; each tab command is disabled while its own tab is current.
            SalesByTimeCommand = new Command<ScrollView>(s => ShowSelectedTab(s , BreakdownTabs.SalesByTime) , s => !SalesByTimeIsCurrentPage);
            SalesByOrderTypeCommand = new Command<ScrollView>(s => ShowSelectedTab(s , BreakdownTabs.SalesByOrderType) , s => !SalesByOrderTypeIsCurrentPage);
            SalesByCategoryCommand = new Command<ScrollView>(s => ShowSelectedTab(s , BreakdownTabs.SalesByCategory) , s => !SalesByCategoryIsCurrentPage);
            SalesByDayPartCommand = new Command<ScrollView>(s => ShowSelectedTab(s , BreakdownTabs.SalesByDayPart) , s => !SalesByDayPartIsCurrentPage);
            SelectOrderTypeCommand = new Command(async () => await SelectOrderType());
            SelectDayPartCommand = new Command(async () => await SelectDayPart());
            ToggleReportsOptionsCommand = new Command(() => ReportsOptionsIsVisible = !ReportsOptionsIsVisible);
            SelectStoreCommand = new Command(() => SelectStore());
            // The picker's name is resolved to a store number each time the command runs, so the
            // latest selection is used.
            SelectStoreBreakdownCommand = new Command(() => SelectStoreBreakdown(GetStoreIdFromName(SelectedBreakdownStore)));
            // Enabled only when at least one store is ticked; SelectStore calls ChangeCanExecute
            // after every toggle so this is checked again.
            GetSalesReportsCommand = btnHelper.CreateAsyncCommand(() => GetSalesReport() , () => selectedStoreNumbers.Count > 0);
        }

        /// <summary>
        /// Initializes the Bindable properties on the page.
        /// </summary>
        /// <param name="data">The service call abstracted into models for the Sales page.</param>
        protected override void InitializeBindableProperties(SalesBreakdownPresentationModel data)
        {
            // The per-store split is built first from the combined data, and then the bound lists
            // are set to the combined rows for all selected stores.
            storesBreakdown = ConstructStoresBreakdownDictionary(data);

            SalesByQuarterHourData = data.SalesByTime.QuarterHourDataObjList;
            SalesByHalfHourData = data.SalesByTime.HalfHourDataObjList;
            SalesByHourData = data.SalesByTime.HourDataObjList;

            //Default is hour
            CurrentDisplayedTimeIntervalList = SalesByHourData;

            SalesByOrderTypeData = data.SalesByOrderType.DataObjList;
            SalesByCategoryData = data.SalesByCategory.CategoriesList;
            SalesByDayPartData = data.SalesByDayPart.DayPartsList;

            // Each "not available" flag is true when its list is null or has no items.
            CategoryDataNotAvailable = data.SalesByCategory.CategoriesList == null || data.SalesByCategory.CategoriesList.Count == 0;
            DayPartDataNotAvailable = data.SalesByDayPart.DayPartsList == null || data.SalesByDayPart.DayPartsList.Count == 0;
            OrderTypeDataNotAvailable = data.SalesByOrderType.DataObjList == null || data.SalesByOrderType.DataObjList.Count == 0;
            TimeDataNotAvailable = data.SalesByTime.QuarterHourDataObjList == null || data.SalesByTime.QuarterHourDataObjList.Count == 0;
        }
        #endregion

        #region private method(s)
        /// <summary>
        /// Shows one store's rows by swapping every bound list to that store's entry. The
        /// dictionary indexer throws if storeId was not among the selected stores when the
        /// dictionary was built. Any part may be null when the store had no rows of that kind. The
        /// view is also reset to the hour interval.
        /// </summary>
        private void SelectStoreBreakdown(int storeId)
        {
            // Remembered so the drill-downs open orders for the store being shown.
            storeNumber = storeId;
            SalesByQuarterHourData = storesBreakdown[storeId].StoreTimeSales.QuarterHourTime;
            SalesByHalfHourData = storesBreakdown[storeId].StoreTimeSales.HalfHourTime;
            SalesByHourData = storesBreakdown[storeId].StoreTimeSales.HourTime;
            CurrentDisplayedTimeIntervalList = SalesByHourData;
            SetTimeIntervalSelected(TimeInterval.Hour);

            SalesByCategoryData = storesBreakdown[storeId].StoreCategories;
            SalesByDayPartData = storesBreakdown[storeId].StoreDayParts;
            SalesByOrderTypeData = storesBreakdown[storeId].StoreOrderTypes;
        }
        #endregion

        #region Command(s)
        // Toggles between report options being visible and not visible
        public ICommand ToggleReportsOptionsCommand
        {
            get;
            private set;
        }

        public ICommand SalesByTimeCommand
        {
            get;
            private set;
        }

        public ICommand SalesByOrderTypeCommand
        {
            get;
            private set;
        }

        public ICommand SalesByCategoryCommand
        {
            get;
            private set;
        }

        public ICommand SalesByDayPartCommand
        {
            get;
            private set;
        }
        #endregion

        #region private method(s)
        /// <summary>
        /// Sets exactly one flag to true and makes all three interval commands re-query CanExecute,
        /// which reads those flags.
        /// </summary>
        private void SetTimeIntervalSelected(TimeInterval interval)
        {
            QuarterIsSelected = interval == TimeInterval.QuarterHour;
            HalfIsSelected = interval == TimeInterval.HalfHour;
            HourIsSelected = interval == TimeInterval.Hour;
            ((Command)QuarterHourTimeIntervalCommand).ChangeCanExecute();
            ((Command)HalfHourTimeIntervalCommand).ChangeCanExecute();
            ((Command)HourTimeIntervalCommand).ChangeCanExecute();
        }

        #region These methods manage page display
        /// <summary>
        /// The scrollView argument is not used here; only the tab decides what is shown.
        /// </summary>
        private void ShowSelectedTab(ScrollView scrollView , BreakdownTabs selectedTab)
        {
            SetCurrentTabShown(selectedTab);
        }

        /// <summary>
        /// Sets exactly one tab flag to true, then refreshes all four tab commands, whose
        /// CanExecute reads these flags.
        /// </summary>
        private void SetCurrentTabShown(BreakdownTabs currentTab)
        {
            SalesByTimeIsCurrentPage = currentTab == BreakdownTabs.SalesByTime;
            SalesByOrderTypeIsCurrentPage = currentTab == BreakdownTabs.SalesByOrderType;
            SalesByCategoryIsCurrentPage = currentTab == BreakdownTabs.SalesByCategory;
            SalesByDayPartIsCurrentPage = currentTab == BreakdownTabs.SalesByDayPart;
            ((Command)SalesByTimeCommand).ChangeCanExecute();
            ((Command)SalesByOrderTypeCommand).ChangeCanExecute();
            ((Command)SalesByCategoryCommand).ChangeCanExecute();
            ((Command)SalesByDayPartCommand).ChangeCanExecute();
        }
        #endregion

        /// <summary>
        /// Turns a picker name into a store number. A non-null name must match a store in Stores,
        /// and the first store with that name wins. A null name falls back to the first entry in
        /// selectedStoreNumbers, which is in tick order and must not be empty.
        /// </summary>
        private int GetStoreIdFromName(string storeName)
        {
            if (storeName != null)
            {
                return Stores.FirstOrDefault(x => x.StoreName == storeName).StoreNumber;
            }
            return selectedStoreNumbers[0];
        }

        /// <summary>
        /// Tabs of the breakdown screen, used by ShowSelectedTab and SetCurrentTabShown.
        /// </summary>
        private enum BreakdownTabs
        {
            SalesByTime,
            SalesByOrderType,
            SalesByCategory,
            SalesByDayPart
        }

        /// <summary>
        /// Time granularities of the time chart, used by SetTimeIntervalSelected.
        /// </summary>
        private enum TimeInterval
        {
            QuarterHour,
            HalfHour,
            Hour
        }
        #endregion

        #region Wrapper Class(es)
        /// <summary>
        /// Holds one store's part of the combined breakdown; ConstructStoresBreakdownDictionary
        /// creates it, and a null list means the store had no rows of that kind.
        /// </summary>
        public class BreakdownObj
        {
            /// <summary>
            /// Groups the store's quarter-hour, half-hour and hour rows so SelectStoreBreakdown can
            /// swap all three together.
            /// </summary>
            public class StoreTimeInvervals
            {
                public List<SalesByTimePresentationModel.SalesObj> QuarterHourTime
                {
                    get;
                    set;
                }

                public List<SalesByTimePresentationModel.SalesObj> HalfHourTime
                {
                    get;
                    set;
                }

                public List<SalesByTimePresentationModel.SalesObj> HourTime
                {
                    get;
                    set;
                }
            }

            #region Properties
            public StoreTimeInvervals StoreTimeSales
            {
                get;
                set;
            }

            public List<SalesByOrderTypePresentationModel.SalesObj> StoreOrderTypes
            {
                get;
                set;
            }

            public List<SalesByCategoryPresentationModel.CategoryPresentationObj> StoreCategories
            {
                get;
                set;
            }

            public List<SalesByDayPartPresentationModel.DayPartPresentationObj> StoreDayParts
            {
                get;
                set;
            }
            #endregion
        }

        /// <summary>
        /// Row model for the store selection list; ShowSelected is its tick state, and SelectStore
        /// keeps it in step with selectedStoreNumbers.
        /// </summary>
        public class Store : NotifyPropertyChange
        {
            private bool showSelected;

            #region Properties
            public int StoreNumber
            {
                get;
                set;
            }

            public string StoreName
            {
                get;
                set;
            }

            /// <summary>
            /// Raises ShowNotSelected as well, because that property has no setter and is computed
            /// from this one.
            /// </summary>
            public bool ShowSelected
            {
                get
                {
                    return showSelected;
                }
                set
                {
                    showSelected = value;
                    OnPropertyChanged(nameof(ShowSelected));
                    OnPropertyChanged(nameof(ShowNotSelected));
                }
            }

            /// <summary>
            /// Always the negation of ShowSelected, so the view can bind the opposite state without
            /// a converter.
            /// </summary>
            public bool ShowNotSelected
            {
                get
                {
                    return !ShowSelected;
                }
            }
            #endregion
        }
        #endregion
    }
}
