/*
 * Drives a sales dashboard screen: it holds the store and group sales lists, a net sales total,
 * column headers and a start and end date selection, and exposes them as change-notifying
 * properties and commands. A store-level instance hands App.Service.GetMobileSalesDataAsync a
 * selected period and a comparison period, and the loaded model flows into
 * InitializeBindableProperties, which builds the headers, sorts by the first column and fills the
 * lists. A group-level instance is filled directly from one SalesGroupObj, and it turns off the
 * date picker, refresh and the grouping toggle. Date changes classify the selection with
 * GetDateRange, derive the comparison period with CalculatePrevStartAndEndDate and reload. The
 * business day is fixed when the object is created, and it bounds the date pickers and anchors
 * every named range.
 */
using System;
using Enterprise.Models;
using Enterprise.Utils;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;
using Utilities.UIHelpers;
using static Enterprise.Models.MobileSalesPresentationModel;
using Xamarin.Forms;
using Utilities;
using Utilities.Extensions;
using System.Threading.Tasks;
using System.Linq;
using System.Reflection;
using MVVMHelper;
using PropertyInfo = System.Reflection.PropertyInfo;

namespace Enterprise.ViewModels
{
    public sealed class DashboardViewModel : CLENavigationViewModel<MobileSalesPresentationModel>
    {
        #region Fields
        private bool onGroupPage;
        private bool groupStoresShown;
        // Before 7 in the morning the business day is still yesterday, as in the date bar.
        private DateTime currentBizDate = DateTime.Now.Hour < 7 ? DateTime.Today.AddDays(-1) : DateTime.Today;
        /// <summary>
        /// Last dates seen by CanRunDateChange; the date commands can run only when the current
        /// selection differs from these.
        /// </summary>
        private DateTime previousStartDate;
        private DateTime previousEndDate;

        private SalesGroupObj groupDataObj;
        private bool showGroupedOrAllButton = true;
        private bool refreshEnabled = true;
        /// <summary>
        /// Group last tapped in SelectGroup; StoreListCommand and GroupBreakdownCommand open their
        /// pages for this group.
        /// </summary>
        private SalesGroupObj prevSelectedGroup;
        private List<string> columnHeaders = new List<string>();
        private bool datePickerShown = true;
        private DateTime selectedStartDate = DateTime.Today;
        private DateTime selectedEndDate = DateTime.Today;
        private List<PresentationSalesObj> salesDataList;
        private List<SalesGroupObj> salesGroupDataList;
        private bool showGroups;
        private string groupedOrAllText;
        private string netSalesAmt;  //Bind Total Net Sales with SalesDataList
        private bool dataListIsAvailable;
        private PresentationSalesObj selectedStore;
        private SalesGroupObj selectedGroup;
        private bool showGroupOptions;
        private bool isRefreshing;
        private DayOfWeek weekStartDay;
        private bool showDateRange;
		private int scrollYPos;
		#endregion
		#region Constructors
		/// <summary>
		/// Store-level constructor: the base receives the pending service call for the single day
		/// startDate, compared with the day before. The previous-date fields start equal to
		/// startDate, so a date command can run only after the user changes a date.
		/// </summary>
		public DashboardViewModel(INavigation navigation, DateTime startDate)
            : base(navigation, App.Service.GetMobileSalesDataAsync(startDate, startDate, startDate.AddDays(-1), startDate.AddDays(-1),
                CacheManager.Instance.GetPersistentEntry<decimal>(CacheManager.Keys.OrdMaxAmt), true))
        {
            SelectedStartDate = startDate;
            SelectedEndDate = startDate;
            previousStartDate = startDate;
            previousEndDate = startDate;
            ListHelper.descending = false;
        }

        /// <summary>
        /// Group-level constructor: no service call is handed to the base; the list, total and
        /// headers come straight from groupDataObj and the dates passed from the parent page.
        /// </summary>
        public DashboardViewModel(INavigation navigation, SalesGroupObj groupDataObj, DateTime startDate, DateTime endDate)
            : base(navigation)
        {
            this.groupDataObj = groupDataObj;
            SelectedStartDate = startDate;
            SelectedEndDate = endDate;
            InitializeGroupDataBindableProperties(groupDataObj);
            ListHelper.descending = false;
        }
        #endregion
        #region Initializers
        /// <summary>
        /// Fills the screen from a loaded model. A null model or a null store list counts as no
        /// data: the empty state shows and groups are hidden.
        /// </summary>
        protected override void InitializeBindableProperties(MobileSalesPresentationModel data)
        {
            if (data != null && data.DataObjList != null)
            {
                var storeInfoList = CacheManager.Instance.GetEntry<List<LoginModel.StoreInfoModel>>(CacheManager.Keys.Stores);
                // Headers depend on the current date range, so they are rebuilt on each load. This
                // must come before the sort below, which reads ColumnHeaders[0].
                ColumnHeaders = GetColumnHeaders(App.SettingsConfigArray, GetDateRange(SelectedStartDate, SelectedEndDate));
                // The stored week start is one higher than DayOfWeek, so a stored 1 becomes Sunday
                // (0) and 2 becomes Monday. Only the first cached store's setting counts, and
                // Monday is used when no stores are cached.
                WeekStartDay = (DayOfWeek)(storeInfoList != null && storeInfoList.Count > 0
                ? storeInfoList[0].Config.WeekStartDay - 1
                : (int)DayOfWeek.Monday);
                var showGroups = Convert.ToBoolean(CacheManager.Instance.GetEntry<LoginModel.ConfigObj>(CacheManager.Keys.Config).M_SHOW_GROUPS);
                // Once ShowGroups is true it stays true across reloads; otherwise it takes the
                // config flag.
                ShowGroups = ShowGroups ? true : showGroups;
                groupStoresShown = !ShowGroups && showGroups;
                SalesDataList = data.DataObjList;
                // Sorting by the first column; with no settings enabled there is none to sort by.
                if (ColumnHeaders.Count > 0)
                {
                    SortColumn(ColumnHeaders[0], true);
                }
                NetSalesAmt = data.TotalSales;
                SalesGroupDataList = data.GroupsList;
                //Data is available
                DataListIsAvailable = data.DataObjList.Count > 0 && data.DataObjList != null;
            }
            else
            {
                //No Data available
                DataListIsAvailable = false;
                ShowGroups = false;
            }
            // The button text names the view that the next tap switches to.
            GroupedOrAllText = ShowGroups ? "Show All Stores" : "Show Grouped Stores";
        }

        /// <summary>
        /// Shows one group's stores with that group's net sales. Data is treated as present even if
        /// the group's list is empty, and the date picker, refresh and grouped/all toggle are
        /// switched off because this page is bound to the parent's period.
        /// </summary>
        private void InitializeGroupDataBindableProperties(SalesGroupObj groupDataObj)
        {
            SalesDataList = groupDataObj.GroupDataObjList;
            NetSalesAmt = groupDataObj.NetSales;
            DataListIsAvailable = true;
            DatePickerShown = false;
            onGroupPage = true;
            ShowGroups = false;
            RefreshEnabled = false;
            SetLoadingState(false);
            ColumnHeaders = GetColumnHeaders(App.SettingsConfigArray, GetDateRange(SelectedStartDate, SelectedEndDate));
            ShowGroupedOrAllButton = false;
        }

        /// <summary>
        /// Builds every command. The commands made through ButtonHelper share
        /// ChangeCanExecuteCommands as the helper's callback.
        /// </summary>
        protected override void InitializeCommands()
        {
            var buttonHelper = new ButtonHelper(() =>
            {
                ChangeCanExecuteCommands();
            });
            ShowGroupedOrAllCommand = buttonHelper.CreateCommand(() =>
            {
                ShowGroupedOrAll(ShowGroups);
            });

            RefreshListCommand = new Command(async () => await RefreshList());

            // Both date commands reload in the same way. Their CanExecute goes through
            // CanRunDateChange, which also records the dates, so a second evaluation with
            // unchanged dates returns false.
            SelectDateCommand = new Command(async () => await GoToDashboardOfDate(SelectedStartDate, SelectedEndDate, GetDateRange(SelectedStartDate, SelectedEndDate)),
                () => CanRunDateChange());

            DateRangeChangedCommand = new Command(async () => await GoToDashboardOfDate(SelectedStartDate, SelectedEndDate, GetDateRange(SelectedStartDate, SelectedEndDate)),
                () => CanRunDateChange());

            SelectStoreCommand = buttonHelper.CreateAsyncCommand(() => SelectStore());
            SelectGroupCommand = new Command(() => SelectGroup());
            // Sorting is offered only when there are at least two rows. Rows are counted in Data's
            // list when Data is set, otherwise in SalesDataList.
            SortColumnCommand = new Command<string>((label) => SortColumn(label, false), (label) =>
            {
                if ((Data == null ? SalesDataList.Count : Data.DataObjList.Count) > 1) { return true; }
                else { return false; }
            });
            // Each group's NetSales string is parsed as currency in the current culture, so groups
            // sort by amount rather than by text. For example, "$1,200.00" becomes 1200 where $ is
            // the symbol. double.Parse throws on a value it cannot read.
            SortByGroupNetSalesCommand = new Command<string>((label) =>
            {
                SalesGroupDataList = ListHelper.SortByColumn(Data.GroupsList, c => double.Parse(c.NetSales, NumberStyles.Currency), label, false);
            }, (label) => Data.GroupsList.Count > 1);

            // Both group pages use prevSelectedGroup, so SelectGroup must have run first. The
            // selected dates, or the range, are passed on so the child page shows the same period.
            StoreListCommand = buttonHelper.CreateAsyncCommand(() => navigationHelper.NavigateTo(new Views.DashboardPage(prevSelectedGroup, SelectedStartDate, SelectedEndDate)));
            GroupBreakdownCommand = buttonHelper.CreateAsyncCommand(() => navigationHelper.NavigateTo(new Views.GroupDetailsPage(prevSelectedGroup, GetDateRange(SelectedStartDate, SelectedEndDate))));
            LogoutCommand = buttonHelper.CreateAsyncCommand(() => App.Logout(navigation));
        }
        #endregion
        #region Data Change Logic
        /// <summary>
        /// Checks all can execute commands on a button tap so 
        /// they catch any change in state and whether the button
        /// can still be executed
        /// </summary>
        private void ChangeCanExecuteCommands()
        {
            ((Command)ShowGroupedOrAllCommand).ChangeCanExecute();
            ((Command)SelectStoreCommand).ChangeCanExecute();
            ((Command)LogoutCommand).ChangeCanExecute();
        }
        #endregion
        #region Bindable Properties
        public List<PresentationSalesObj> SalesDataList
        {
            get { return salesDataList; }
            set
            {
                salesDataList = value;
                OnPropertyChanged(nameof(SalesDataList));
            }
        }
        public List<SalesGroupObj> SalesGroupDataList
        {
            get { return salesGroupDataList; }
            set
            {
                salesGroupDataList = value;
                OnPropertyChanged(nameof(SalesGroupDataList));
            }
        }
        /// <summary>
        /// The setter also raises DontShowGroups, so bindings to the inverse update together with
        /// ShowGroups.
        /// </summary>
        public bool ShowGroups
        {
            get { return showGroups; }
            set
            {
                showGroups = value;
                OnPropertyChanged(nameof(ShowGroups));
                OnPropertyChanged(nameof(DontShowGroups));
            }
        }

        public bool DontShowGroups { get { return !ShowGroups; } }

        public string GroupedOrAllText
        {
            get { return groupedOrAllText; }
            set
            {
                groupedOrAllText = value;
                OnPropertyChanged(nameof(GroupedOrAllText));
            }
        }
        public bool ShowGroupedOrAllButton
        {
            get { return showGroupedOrAllButton; }
            set
            {
                showGroupedOrAllButton = value;
                OnPropertyChanged(nameof(ShowGroupedOrAllButton));
            }
        }
        public bool RefreshEnabled 
        { 
            get { return refreshEnabled; }
            set
            {
                refreshEnabled = value;
                OnPropertyChanged(nameof(RefreshEnabled));
            }
        }

        public string NetSalesAmt
        {
            get { return netSalesAmt; }
            set
            {
                netSalesAmt = value;
                OnPropertyChanged(nameof(NetSalesAmt));
            }
        }
        /// <summary>
        /// The setter raises DataListNotAvailable as well, so the empty-state view and the list
        /// view toggle together.
        /// </summary>
        public bool DataListIsAvailable
        {
            get { return dataListIsAvailable; }
            set
            {
                dataListIsAvailable = value;
                OnPropertyChanged(nameof(DataListIsAvailable));
                OnPropertyChanged(nameof(DataListNotAvailable));
            }
        }
        public bool DataListNotAvailable { get { return !DataListIsAvailable; } }

        public List<string> ColumnHeaders
        {
            get { return columnHeaders; }
            set
            {
                columnHeaders = value;
                OnPropertyChanged(nameof(ColumnHeaders));
            }
        }

        public bool DatePickerShown
        {
            get { return datePickerShown; }
            set
            {
                datePickerShown = value;
                OnPropertyChanged(nameof(DatePickerShown));
            }
        }

        public PresentationSalesObj SelectedStore
        {
            get { return selectedStore; }
            set
            {
                selectedStore = value;
                OnPropertyChanged(nameof(SelectedStore));
            }
        }

        public SalesGroupObj SelectedGroup
        {
            get { return selectedGroup; }
            set
            {
                selectedGroup = value;
                OnPropertyChanged(nameof(SelectedGroup));
            }
        }

        /// <summary>
        /// The setter raises ShowGroupNetSales as well, so that view hides while the options are
        /// visible.
        /// </summary>
        public bool ShowGroupOptions
        {
            get { return showGroupOptions; }
            set
            {
                showGroupOptions = value;
                OnPropertyChanged(nameof(ShowGroupOptions));
                OnPropertyChanged(nameof(ShowGroupNetSales));
            }
        }

        public bool ShowGroupNetSales { get { return !ShowGroupOptions; } }

        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        /// <summary>
        /// The setter raises MinimumEndDate, so the end picker's lower bound moves with the start
        /// date.
        /// </summary>
        public DateTime SelectedStartDate
        {
            get { return selectedStartDate; }
            set
            {
                selectedStartDate = value;
                OnPropertyChanged(nameof(MinimumEndDate));
                OnPropertyChanged(nameof(SelectedStartDate));
            }
        }

        /// <summary>
        /// The start picker reaches back exactly one year from the business day.
        /// </summary>
        public DateTime MinimumStartDate { get { return currentBizDate.AddYears(-1); } }

        /// <summary>
        /// A start date can't pass the chosen end date; the end setter raises this property when
        /// the end changes.
        /// </summary>
        public DateTime MaximumStartDate { get { return SelectedEndDate; } }

        public DateTime SelectedEndDate
        {
            get { return selectedEndDate; }
            set
            {
                selectedEndDate = value;
                OnPropertyChanged(nameof(MaximumStartDate));
                OnPropertyChanged(nameof(SelectedEndDate));

            }
        }

        public DateTime MinimumEndDate { get { return SelectedStartDate; } }

        /// <summary>
        /// Neither picker can go beyond the business day computed at construction.
        /// </summary>
        public DateTime MaximumEndDate { get { return currentBizDate; } }

        public DayOfWeek WeekStartDay
        {
            get { return weekStartDay; }
            set
            {
                weekStartDay = value;
                OnPropertyChanged(nameof(WeekStartDay));
            }
        }

		public bool ShowDateRange
		{
			get { return showDateRange; }
			set
			{
				showDateRange = value;
				OnPropertyChanged(nameof(ShowDateRange));
			}
		}

		public int ScrollYPos
		{
			get { return scrollYPos; }
			set
			{
				scrollYPos = value;
				OnPropertyChanged(nameof(ScrollYPos));
			}
		}

		#endregion
		#region Bindable Commands
		public ICommand LogoutCommand { get; private set; }

        public ICommand RefreshListCommand { get; private set; }

        /// <summary>
        /// Reloads the current selection but always compares it with the same dates a week earlier,
        /// whatever range is selected. It then clears IsRefreshing once the load has been awaited.
        /// </summary>
        private async Task RefreshList()
        {
            await LoadData(
            App.Service.GetMobileSalesDataAsync(SelectedStartDate, SelectedEndDate, SelectedStartDate.AddDays(-7), SelectedEndDate.AddDays(-7),
                CacheManager.Instance.GetPersistentEntry<decimal>(CacheManager.Keys.OrdMaxAmt), true));
            IsRefreshing = false;
        }

        public ICommand ShowGroupedOrAllCommand { get; private set; }
        /// <summary>
        /// Receives the current ShowGroups value and flips it, then updates the button text to
        /// match.
        /// </summary>
        private void ShowGroupedOrAll(bool groupsShowing)
        {
            ShowGroups = !groupsShowing;
            GroupedOrAllText = ShowGroups ? "Show All Stores" : "Show Grouped Stores";
        }
        public ICommand DateRangeChangedCommand { get; private set; }

        public ICommand SelectDateCommand { get; private set; }

        /// <summary>
        /// Derives the comparison period from the range, reloads with both periods and ends the
        /// loading state after the load completes. For example, a Week selection is compared with
        /// the same span seven days earlier.
        /// </summary>
        private async Task GoToDashboardOfDate(DateTime startDate, DateTime endDate, DateRange dateRange)
        {
            CalculatePrevStartAndEndDate(dateRange, startDate, endDate, out var prevStartDate, out var prevEndDate);
            await LoadData(
                App.Service.GetMobileSalesDataAsync(startDate, endDate, prevStartDate, prevEndDate,
                CacheManager.Instance.GetPersistentEntry<decimal>(CacheManager.Keys.OrdMaxAmt), true));
            SetLoadingState(false);
        }

        public ICommand SelectStoreCommand { get; private set; }

        /// <summary>
        /// Does nothing without a selection. After the store details page has been navigated to,
        /// the selection is cleared, so the next tap sets SelectedStore afresh.
        /// </summary>
        private async Task SelectStore()
        {
            if (SelectedStore == null) { return; }
            await navigationHelper.NavigateTo(new Views.StoreDetailsPage(SelectedStore, SelectedStartDate, SelectedEndDate, GetDateRange(SelectedStartDate, SelectedEndDate)));
            SelectedStore = null;
        }

        public ICommand SelectGroupCommand { get; private set; }

        /// <summary>
        /// Turns off every listed group's options and toggles the tapped group's options, so only
        /// the tapped group can be left showing them. The group is remembered in prevSelectedGroup
        /// and SelectedGroup is cleared. If SalesGroupDataList is empty, the loop never runs and
        /// nothing is toggled.
        /// </summary>
        private void SelectGroup()
        {
            if (SelectedGroup == null) { return; }
            bool showGroupOpts = !SelectedGroup.ShowGroupOptions;
            foreach (SalesGroupObj group in SalesGroupDataList)
            {
                group.ShowGroupOptions = false;
                SelectedGroup.ShowGroupOptions = showGroupOpts;
            }
            prevSelectedGroup = SelectedGroup;
            SelectedGroup = null;
            groupStoresShown = true;
        }
        public ICommand StoreListCommand { get; private set; }

        public ICommand GroupBreakdownCommand { get; private set; }

        public ICommand SortColumnCommand { get; private set; }

        /// <summary>
        /// Sorts the store rows by the KPI behind a header label. Initialization passes ascending
        /// as true and the command passes false; ListHelper.SortByColumn decides the actual order
        /// from that flag and the label.
        /// </summary>
        private void SortColumn(string label, bool ascending)
        {
            // The label maps to a property name through Constants.KPIPropertyNames. If
            // PresentationSalesObj doesn't declare that property, prop is null and nothing is
            // sorted.
            var prop = typeof(PresentationSalesObj).GetTypeInfo().GetDeclaredProperty(Constants.KPIPropertyNames[label]);
            var valueType = prop?.PropertyType;
            if (valueType != null)
            {
                // Only string, int and double properties are sorted; a property of any other type
                // leaves the list unchanged.
                if (valueType.Equals(typeof(string)) || valueType.Equals(typeof(int)) || valueType.Equals(typeof(double)))
                {
                    Func<PresentationSalesObj, object> sortFn;
                    if (valueType.Equals(typeof(string)))
                    {
                        // Text is turned into a number where possible, so numeric text doesn't
                        // sort as text, which would put "9" after "10". It tries a plain number
                        // first, then currency in the current culture ("$1,234.50" gives 1234.5
                        // where $ is the symbol), then a trailing percent sign ("12.5%" gives
                        // 12.5). Otherwise the raw value is returned.
                        sortFn = c =>
                        {
                            var propValue = c.GetType().GetTypeInfo().GetDeclaredProperty(Constants.KPIPropertyNames[label]).GetValue(c);
                            if (double.TryParse(propValue?.ToString(), out var value))
                            {
                                return value;
                            }
                            if (double.TryParse(propValue?.ToString(), NumberStyles.Currency, CultureInfo.CurrentCulture, out value))
                            {
                                return value;
                            }
                            if (double.TryParse(propValue?.ToString().TrimEnd('%'), out value))
                            {
                                return value;
                            }
                            return propValue;
                        };
                    }
                    else
                    {
                        sortFn = c => c.GetType().GetTypeInfo().GetDeclaredProperty(Constants.KPIPropertyNames[label]).GetValue(c);
                    }
                    // Sorts Data's full list when Data is set, otherwise the current
                    // SalesDataList. The result is assigned through the property so that bindings
                    // refresh.
                    SalesDataList = ListHelper.SortByColumn(Data == null ? SalesDataList : Data.DataObjList, sortFn, label, ascending);
                }
            }
        }
        public ICommand SortByGroupNetSalesCommand { get; private set; }
        #endregion
        #region Date Utilities
        /// <summary>
        /// Returns whether either date differs from the last recorded pair and then records the
        /// current pair. Because of this, the result depends on how often it is called, not only on
        /// the dates.
        /// </summary>
        private bool CanRunDateChange()
        {
            var result = SelectedStartDate != previousStartDate || SelectedEndDate != previousEndDate;
            previousStartDate = SelectedStartDate;
            previousEndDate = SelectedEndDate;
            return result;
        }
        /// <summary>
        /// Keeps the enabled settings in their order and relabels the two previous-period columns
        /// for the range. For example, with Week they become "Prev Week" and "Prev Week %". If no
        /// setting is enabled, the list is empty.
        /// </summary>
        private List<string> GetColumnHeaders(App.SettingsItem[] settingsArray, DateRange dateRange)
        {
            var list = new List<string>();
            string prevSaleHeader, prevSalePctHeader;
            GetPrevSaleHeaders(dateRange, out prevSaleHeader, out prevSalePctHeader);
            for (int i = 0, len = settingsArray.Length; i < len; ++i)
            {
                if (settingsArray[i].Enabled) 
                {
                    var str = settingsArray[i].Name;
                    if (settingsArray[i].Name == "Prev Wk Day")
                    {
                        str = prevSaleHeader;
                    }
                    else if (settingsArray[i].Name == "Prev Wk Day %")
                    {
                        str = prevSalePctHeader;
                    }
                    list.Add(str);
                }
            }
            return list;
        }

        /// <summary>
        /// Named ranges all end on the business day. An equal start and end is a single day and is
        /// reported as CustomDate. The checks run in the order year, month, week, twelve months, so
        /// overlapping starts resolve to the first match. For example, if the business day is the
        /// 3rd and the week began on the 1st, selecting the 1st to the 3rd yields Month.
        /// </summary>
        private DateRange GetDateRange(DateTime startDate, DateTime endDate)
        {
            var yearStartDate = new DateTime(currentBizDate.Year, 1, 1);
            var monthStartDate = new DateTime(currentBizDate.Year, currentBizDate.Month, 1);
            var weekStartDate = currentBizDate.StartOfWeek(WeekStartDay);
            var datePriorYears = currentBizDate.AddYears(-1);

            if (startDate == endDate)
            {
                return DateRange.CustomDate;
            }
            else if (startDate == yearStartDate && endDate == currentBizDate)
            {
                return DateRange.Year;
            }
            else if (startDate == monthStartDate && endDate == currentBizDate)
            {
                return DateRange.Month;
            }
            else if (startDate == weekStartDate && endDate == currentBizDate)
            {
                return DateRange.Week;
            }
            else if (startDate == datePriorYears && endDate == currentBizDate)
            {
                return DateRange.Last12Months;
            }

            return DateRange.CustomDate;
        }

        public enum DateRange { CustomDate, Week, Month, Year, Last12Months }

        private void CalculatePrevStartAndEndDate(DateRange dateRange, DateTime startDate, DateTime endDate, 
            out DateTime prevStartDate, out DateTime prevEndDate)
        {
            // The default comparison is the day before, which is kept for a single-day custom
            // selection.
            prevStartDate = startDate.AddDays(-1);
            prevEndDate = endDate.AddDays(-1);
            if (dateRange == DateRange.CustomDate)
            {
                if (startDate != endDate)
                {
                    // A custom span is shifted back by its own length, counting both ends. For
                    // example, days 10 to 14 give totalDays 5, and the comparison covers days 5 to
                    // 9.
                    var totalDays = ((endDate - startDate).Days + 1);
                    prevStartDate = startDate.AddDays(-totalDays);
                    prevEndDate = endDate.AddDays(-totalDays);
                }
            }
            else if (dateRange == DateRange.Week)
            {
                // A week-to-date is compared with the same days one week earlier, ending seven
                // days before the business day.
                prevStartDate = startDate.AddDays(-7);
                prevEndDate = currentBizDate.AddDays(-7);
            }
            else if (dateRange == DateRange.Month)
            {
                // A month-to-date is compared with the previous month from its 1st to the same day
                // number, capped at that month's length. For example, a business day on the 31st
                // against a 30-day month ends on the 30th.
                var prePrevMonth = currentBizDate.AddMonths(-1);
                var daysInMonth = DateTime.DaysInMonth(prePrevMonth.Year, prePrevMonth.Month);
                prevStartDate = new DateTime(prePrevMonth.Year, prePrevMonth.Month, 1);
                prevEndDate = currentBizDate.Day > daysInMonth ? new DateTime(prePrevMonth.Year, prePrevMonth.Month, daysInMonth) : prePrevMonth;
            }
            else if (dateRange == DateRange.Year)
            {
                // A year-to-date is compared with the previous year from January 1 to the same day
                // one year back.
                var prevYear = currentBizDate.AddYears(-1);
                prevStartDate = new DateTime(prevYear.Year, 1, 1);
                prevEndDate = prevYear;
            }
            else if (dateRange == DateRange.Last12Months)
            {
                // The last twelve months are compared with the twelve months before them: from two
                // years back to the day before one year back.
                var prevYear = currentBizDate.AddYears(-1);
                prevStartDate = prevYear.AddYears(-1);
                prevEndDate = prevYear.AddDays(-1);
            }
        }

        /// <summary>
        /// CustomDate keeps the previous week-day labels. Each named range swaps in its own labels,
        /// and these replace the matching setting names in GetColumnHeaders.
        /// </summary>
        public static void GetPrevSaleHeaders(DateRange dateRange, out string prevSaleHeader, out string prevSalePctHeader)
        {
            prevSaleHeader = "Prev Wk Day";
            prevSalePctHeader = "Prev Wk Day %";
            if (dateRange == DateRange.Week)
            {
                prevSaleHeader = "Prev Week";
                prevSalePctHeader = "Prev Week %";
            } 
            else if (dateRange == DateRange.Month)
            {
                prevSaleHeader = "Prev Month";
                prevSalePctHeader = "Prev Month %";
            }
            else if (dateRange == DateRange.Year)
            {
                prevSaleHeader = "Prev Year";
                prevSalePctHeader = "Prev Year %";
            }
            else if (dateRange == DateRange.Last12Months)
            {
                prevSaleHeader = "Prev 12 Months";
                prevSalePctHeader = "Prev 12 Months %";
            }
        }

        #endregion
    }
}
