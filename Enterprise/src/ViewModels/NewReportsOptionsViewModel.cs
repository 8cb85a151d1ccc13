/*
 * Holds the report options: a report name, a start and end date, and the stores to report on, and
 * opens the report page from them. Dates stay between two years before the business date and the
 * business date itself. They can be moved a day at a time or set from range tabs (year, month and
 * week to date, last 30 and last 60 days). Every change to either date reruns UpdateDateTabs, so a
 * tab's flag is true only while the range matches it exactly. Store choices come back from
 * MultiStoreSelectionPage through the static selectedStoreNumbers list, which GetSalesReport turns
 * into a number-to-name map for ReportsPage.
 */
using Enterprise.Utils;
using Enterprise.Views;
using MVVMHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Utilities;
using Utilities.Extensions;
using Utilities.UIHelpers;
using Xamarin.Forms;

namespace Enterprise.ViewModels
{
    public class NewReportsOptionsViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// The business day is taken as yesterday until 7 AM local time: at 6:30 it is the previous
        /// day, and at 7:00 it is today. It is computed once when the instance is created, so it
        /// does not move while the screen stays open.
        /// </summary>
        DateTime currentBizDate = DateTime.Now.Hour < 7
            ? DateTime.Today.AddDays(-1)
            : DateTime.Today;

        private DateTime yearDate;
        private DateTime monthDate;
        private DateTime weekDate;
        private DateTime last30DaysDate;
        private DateTime last60DaysDate;
        private string selectedBreakdownStore;
        private List<string> reportNames;
        private string selectedReport;
        private List<Store> stores = new List<Store>();
        /// <summary>
        /// Read from the application's resource dictionary when the instance is created, so
        /// Application.Current must already hold a Color under the "red" key, or the lookup or cast
        /// throws.
        /// </summary>
        private Color selectStoresColor = (Color)Xamarin.Forms.Application.Current.Resources["red"];
        private string selectStoresText = "Select Stores";
        private string selectedStoreNames;

        /// <summary>
        /// Both range ends start on the business date, so the initial range is a single day.
        /// </summary>
        private DateTime selectedStartDate = DateTime.Now.Hour < 7
            ? DateTime.Today.AddDays(-1)
            : DateTime.Today;
        private DateTime selectedEndDate = DateTime.Now.Hour < 7
            ? DateTime.Today.AddDays(-1)
            : DateTime.Today;
        private bool storesSelected = false;
        private bool minusDaySelected = false;
        private bool plusDaySelected = false;
        private bool ytdSelected = false;
        private bool mtdSelected = false;
        private bool wtdSelected = false;
        private bool last30DaysSelected = false;
        private bool last60DaysSelected = false;

        /// <summary>
        /// Copies each StoreInfoModel into a Store with ShowSelected false. It lists only the
        /// report names whose Constants.Reports value is true and picks the first of them; if none
        /// is enabled, ReportNames[0] throws.
        /// </summary>
        public NewReportsOptionsViewModel(INavigation navigation, List<Models.LoginModel.StoreInfoModel> stores) : base(navigation)
        {
            SetDateTabTimes(currentBizDate);
            foreach(Models.LoginModel.StoreInfoModel storeInfo in stores)
            {
                Store temp = new Store();
                temp.StoreNumber = storeInfo.ID;
                temp.StoreName = storeInfo.Name;
                temp.ShowSelected = false;
                Stores.Add(temp);
            }
            ReportNames = Constants.Reports
                .Where(x => x.Value == true)
                .Select(x => x.Key)
                .ToList();
            SelectedReport = ReportNames[0];
        }

        protected override void InitializeCommands()
        {
            ButtonHelper buttonHelper = new ButtonHelper(() => ChangeCanExecuteCommands());

            // MinusDay is enabled while the start is after MinimumStartDate, and PlusDay while the
            // end is before MaximumEndDate. The date setters call ChangeCanExecute so these checks
            // are rerun after each change.
            MinusDayCommand = new Command(() => MinusDay(),() => SelectedStartDate > MinimumStartDate);
            PlusDayCommand = new Command(() => PlusDay(),() => SelectedEndDate < MaximumEndDate);

            // Each tab sets its fixed start date and ends the range on the business date.
            YTDCommand = new Command(() => SelectDateRangeTab(yearDate, currentBizDate));
            MTDCommand = new Command(() => SelectDateRangeTab(monthDate, currentBizDate));
            WTDCommand = new Command(() => SelectDateRangeTab(weekDate, currentBizDate));
            Last30DaysCommand = new Command(() => SelectDateRangeTab(last30DaysDate, currentBizDate));
            Last60DaysCommand = new Command(() => SelectDateRangeTab(last60DaysDate, currentBizDate));

            // A report can only be requested once at least one store number is in the static list.
            GetSalesReportsCommand = buttonHelper.CreateAsyncCommand(() => GetSalesReport(), () => selectedStoreNumbers.Count > 0);

            SelectStoresCommand = buttonHelper.CreateAsyncCommand(() => SelectStores());
        }
        private void ChangeCanExecuteCommands()
        {
            ((Command)GetSalesReportsCommand).ChangeCanExecute();
            ((Command)SelectStoresCommand).ChangeCanExecute();
        }

        public List<Store> Stores
        {
            get
            {
                return stores;
            }
            set
            {
                stores = value;
                OnPropertyChanged("Stores");
            }
        }

        public string SelectedBreakdownStore
        {
            get
            {
                return selectedBreakdownStore;
            }
            set
            {
                selectedBreakdownStore = value;
                OnPropertyChanged("SelectedBreakdownStore");
            }
        }

        public List<string> ReportNames
        {
            get
            {
                return reportNames;
            }
            set
            {
                reportNames = value;
                OnPropertyChanged("ReportNames");
            }
        }

        public string SelectedReport
        {
            get
            {
                return selectedReport;
            }
            set
            {
                selectedReport = value;
                OnPropertyChanged("SelectedReport");
            }
        }

        public Color SelectStoresColor
        {
            get
            {
                return selectStoresColor;
            }
            set
            {
                selectStoresColor = value;
                OnPropertyChanged("SelectStoresColor");
            }
        }
        public string SelectStoresText
        {
            get
            {
                return selectStoresText;
            }
            set
            {
                selectStoresText = value;
                OnPropertyChanged("SelectStoresText");
            }
        }
        public string SelectedStoreNames
        {
            get
            {
                return selectedStoreNames;
            }
            set
            {
                selectedStoreNames = value;
                OnPropertyChanged("SelectedStoreNames");
            }
        }

        public bool StoresSelected
        {
            get
            {
                return storesSelected;
            }
            set
            {
                storesSelected = value;
                OnPropertyChanged("StoresSelected");
            }
        }

        public DateTime SelectedStartDate
        {
            get { return selectedStartDate; }
            set
            {
                selectedStartDate = value;
                UpdateDateTabs();
                OnPropertyChanged("SelectedStartDate");
                // MinimumEndDate mirrors the start date, so its change is raised here as well.
                OnPropertyChanged("MinimumEndDate");
                ((Command)MinusDayCommand).ChangeCanExecute();
            }
        }

        public DateTime MinimumStartDate
        {
            // Two years before the business date. AddYears moves 29 February to 28 February when
            // the target year has no leap day.
            get { return currentBizDate.AddYears(-2); }
        }

        public DateTime MaximumStartDate
        {
            get { return SelectedEndDate; }
        }

        public DateTime SelectedEndDate
        {
            get { return selectedEndDate;  }
            set
            {
                selectedEndDate = value;
                UpdateDateTabs();
                OnPropertyChanged("SelectedEndDate");
                // MaximumStartDate mirrors the end date, so its change is raised here as well.
                OnPropertyChanged("MaximumStartDate");
                ((Command)PlusDayCommand).ChangeCanExecute();
            }
        }

        public DateTime MinimumEndDate
        {
            get { return SelectedStartDate; }
        }

        public DateTime MaximumEndDate
        {
            get { return currentBizDate; }
        }

        public bool MinusDaySelected
        {
            get
            {
                return minusDaySelected;
            }
            set
            {
                minusDaySelected = value;
                OnPropertyChanged("MinusDaySelected");
            }
        }

        public bool PlusDaySelected
        {
            get
            {
                return plusDaySelected;
            }
            set
            {
                plusDaySelected = value;
                OnPropertyChanged("PlusDaySelected");
            }
        }

        public bool YTDSelected
        {
            get
            {
                return ytdSelected;
            }
            set
            {
                ytdSelected = value;
                OnPropertyChanged("YTDSelected");
            }
        }

        public bool MTDSelected
        {
            get
            {
                return mtdSelected;
            }
            set
            {
                mtdSelected = value;
                OnPropertyChanged("MTDSelected");
            }
        }

        public bool WTDSelected
        {
            get
            {
                return wtdSelected;
            }
            set
            {
                wtdSelected = value;
                OnPropertyChanged("WTDSelected");
            }
        }

        public bool Last30DaysSelected
        {
            get
            {
                return last30DaysSelected;
            }
            set
            {
                last30DaysSelected = value;
                OnPropertyChanged("Last30DaysSelected");
            }
        }

        public bool Last60DaysSelected
        {
            get
            {
                return last60DaysSelected;
            }
            set
            {
                last60DaysSelected = value;
                OnPropertyChanged("Last60DaysSelected");
            }
        }

        public ICommand GetSalesReportsCommand { get; private set; }

        private async Task GetSalesReport()
        {
            Dictionary<int, string> storeNumbersAndNames = new Dictionary<int, string>();
            foreach(var item in selectedStoreNumbers)
            {
                // A number missing from Stores makes FirstOrDefault return null, so reading
                // StoreName throws. A repeated number makes Dictionary.Add throw.
                string storeName = Stores.FirstOrDefault(x => x.StoreNumber == item).StoreName;
                storeNumbersAndNames.Add(item, storeName);
            }
            await navigationHelper.NavigateTo(
                new ReportsPage(
                    SelectedStartDate,
                    SelectedEndDate,
                    storeNumbersAndNames,
                    SelectedReport
                    ));
        }

        public ICommand SelectStoresCommand { get; private set; }
        private async Task SelectStores()
        {
            // With no prior selection, the picker gets a fresh list. Otherwise it is handed this
            // static list itself, which it then edits in place.
            if(selectedStoreNumbers == null || selectedStoreNumbers.Count == 0)
            {
                await navigationHelper.NavigateTo(new MultiStoreSelectionPage(Stores));
            }
            else
            {
                await navigationHelper.NavigateTo(new MultiStoreSelectionPage(Stores, selectedStoreNumbers));
            }
        }
        /// <summary>
        /// Static, so the selection is shared by all instances and outlives any one of them.
        /// MultiStoreSelectionViewModel.Save assigns it.
        /// </summary>
        public static List<int> selectedStoreNumbers = new List<int>();

        /// <summary>
        /// One selectable store row. ShowNotSelected is always the inverse of ShowSelected, and the
        /// setter raises change notices for both so bindings to either stay in step.
        /// </summary>
        public class Store : NotifyPropertyChange
        {

            private bool showSelected;
            public int StoreNumber { get; set; }
            public string StoreName { get; set; }
            public bool ShowSelected
            {
                get
                {
                    return showSelected;
                }
                set
                {
                    showSelected = value;
                    OnPropertyChanged("ShowSelected");
                    OnPropertyChanged("ShowNotSelected");
                }
            }
            public bool ShowNotSelected 
            {
                get
                {
                    return !ShowSelected;
                }
            }
        }

        public ICommand MinusDayCommand { get; private set; }

        /// <summary>
        /// Moves back one day from the start and collapses the range to that single day: a range
        /// from the 1st to the 15th becomes the day before the 1st at both ends. Start is set
        /// before end so the start never passes the end along the way. MinusDaySelected is true
        /// only while the change runs.
        /// </summary>
        private void MinusDay()
        {
            MinusDaySelected = true;
            DateTime newDate = SelectedStartDate.AddDays(-1);
            SelectedStartDate = newDate;
            SelectedEndDate = newDate;
            MinusDaySelected = false;
        }

        public ICommand PlusDayCommand { get; private set; }
        /// <summary>
        /// Steps one day past the start, not the end, and collapses the range to that day: the 1st
        /// to the 15th becomes the 2nd to the 2nd. End is set first so the start never passes the
        /// end on the way. With start not after end, the enable check on the end date keeps the new
        /// day at or before MaximumEndDate.
        /// </summary>
        private void PlusDay()
        {
            PlusDaySelected = true;
            DateTime newDate = SelectedStartDate.AddDays(1);
            SelectedEndDate = newDate;
            SelectedStartDate = newDate;
            PlusDaySelected = false;

        }

        public ICommand YTDCommand { get; private set; }
        public ICommand MTDCommand { get; private set; }
        public ICommand WTDCommand { get; private set; }
        public ICommand Last30DaysCommand { get; private set; }
        public ICommand Last60DaysCommand { get; private set; }

        /// <summary>
        /// Each endpoint setter already reruns UpdateDateTabs. This call recomputes the flags once
        /// both endpoints hold their new values.
        /// </summary>
        private void SelectDateRangeTab(DateTime startDate, DateTime endDate)
        {
            SetDateRange(startDate, endDate);
            UpdateDateTabs();
        }

        private void SetDateRange(DateTime startDate, DateTime endDate)
        {
            SelectedStartDate = startDate;
            SelectedEndDate = endDate;
        }

        private void UpdateDateTabs()
        {
            // A flag is true only when both ends match, so a hand-picked range equal to a tab
            // lights that tab. Tabs whose start dates coincide light together: on the first of
            // January, YTD and MTD are both true.
            YTDSelected = SelectedStartDate == yearDate && SelectedEndDate == currentBizDate;
            MTDSelected = SelectedStartDate == monthDate && SelectedEndDate == currentBizDate;
            WTDSelected = SelectedStartDate == weekDate && SelectedEndDate == currentBizDate;
            Last30DaysSelected = SelectedStartDate == last30DaysDate && SelectedEndDate == currentBizDate;
            Last60DaysSelected = SelectedStartDate == last60DaysDate && SelectedEndDate == currentBizDate;
        }

        /// <summary>
        /// These are all inclusive start dates ending on currentBizDate. For example, on 15 Mar 2026
        /// the month tab starts on 1 Mar and the 30-day tab on 14 Feb.
        /// </summary>
        private void SetDateTabTimes(DateTime currentBizDate)
        {
            // Year and month tabs start on day 1 of the business date's year and month. They are
            // built at midnight so they compare equal to dates taken from DateTime.Today.
            yearDate = new DateTime(currentBizDate.Year, 1, 1);
            monthDate = new DateTime(currentBizDate.Year, currentBizDate.Month, 1);
            weekDate = currentBizDate.StartOfWeek(DayOfWeek.Monday);
            last30DaysDate = currentBizDate.AddDays(-29);
            last60DaysDate = currentBizDate.AddDays(-59);
        }
    }
}
