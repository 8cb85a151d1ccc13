/*
 * Backs the inventory options screen. The user picks a store, a count type from that store's
 * config and a count date, and GetInventory then opens the inventory page for that choice. Count
 * type keys 1 and 2 swap the daily date picker for a list of period end dates, built newest first
 * over the last year: weekly for key 1 and month-end otherwise. Selecting a store reloads its
 * count types and week start and resets to the first count type, while selecting a count type
 * rebuilds the period list. Each picker property raises its own change notification, and the
 * selection properties also raise PickersFilled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Enterprise.Models;
using Enterprise.Views;
using MVVMHelper;
using Utilities.Extensions;
using Utilities.UIHelpers;
using Xamarin.Forms;

namespace Enterprise.ViewModels
{
    class InventoryOptionsViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// Full store list from the caller; name lookups resolve against it, and the first store is
        /// the initial selection.
        /// </summary>
        List<LoginModel.StoreInfoModel> stores;
        /// <summary>
        /// Count types of the selected store, mapped from key to display name; keys 1 and 2 are the
        /// non-daily types.
        /// </summary>
        Dictionary<int, string> countTypes;
        /// <summary>
        /// Selected store's WeekStartDay, used to align the weekly dates.
        /// </summary>
        int weekStartDate;
        /// <summary>
        /// Business date, fixed when the view model is created: before 7:00 it is yesterday. It is
        /// both the initial date and the latest date that can be picked.
        /// </summary>
        DateTime currentBizDate = 
            DateTime.Now.Hour < 7
            ? DateTime.Today.AddDays(-1)
            : DateTime.Today;
        string email;

        /// <summary>
        /// Set to 0 right after SelectCountType rebuilds the list, and to -1 once
        /// SelectNonDailyDate has applied the first entry.
        /// </summary>
        int nonDailyDatesIndex;


        /// <summary>
        /// An empty store list, or a first store with no count types, makes the [0] indexing below
        /// throw.
        /// </summary>
        public InventoryOptionsViewModel(INavigation navigation, List<LoginModel.StoreInfoModel> stores, string email) : base(navigation)
        {
            this.stores = stores;
            this.email = email;

            StoreNames = stores.Select(x => x.Name).ToList();
            SelectedStore = StoreNames[0];

            countTypes = GetStoreFromName(stores, SelectedStore).Config.InventCounts;
            weekStartDate = GetStoreFromName(stores, SelectedStore).Config.WeekStartDay;
            // Reads stores[0] directly; this is the same store as SelectedStore, because
            // SelectedStore is the first store's name and the name lookup returns the first match.
            CountTypeNames = stores[0].Config.InventCounts.Values.ToList();

            SelectedCountType = CountTypeNames[0];

            // Shows the daily picker unless the first count type's key is 1 or 2. The non-daily
            // date list is not filled here, only in SelectCountType.
            SetDatePicker(GetCountTypeKeyFromValue(countTypes, SelectedCountType) != 1 && GetCountTypeKeyFromValue(countTypes, SelectedCountType) != 2);

            SelectedDate = currentBizDate;
        }

        protected override void InitializeCommands()
        {
            var buttonHelper = new ButtonHelper(() =>
            {
                ChangeCanExecuteCommands();
            });

            // Only the inventory fetch goes through ButtonHelper. The three selection commands are
            // plain Commands and are not refreshed by ChangeCanExecuteCommands.
            GetInventoryCommand = buttonHelper.CreateAsyncCommand(() =>
            {
                return GetInventory();
            });

            SelectStoreCommand = new Command(() =>
            {
                SelectStore();
            });

            SelectCountTypeCommand = new Command(() =>
            {
                SelectCountType();
            });

            SelectNonDailyDateCommand = new Command(() =>
            {
                SelectNonDailyDate();
            });
        }

        void ChangeCanExecuteCommands()
        {
            ((Command)GetInventoryCommand).ChangeCanExecute();
        }

        /// <summary>
        /// Re-read by bindings whenever the store, count type or date setter raises it.
        /// </summary>
        public bool PickersFilled => SelectedStore != null && SelectedDate != null && SelectedCountType != null;

        List<string> storeNames;
        public List<string> StoreNames
        {
            get
            {
                return storeNames;
            }
            set
            {
                storeNames = value;
                OnPropertyChanged("StoreNames");
            }
        }

        string selectedStore;
        public string SelectedStore
        {
            get
            {
                return selectedStore;
            }
            set
            {
                selectedStore = value;
                OnPropertyChanged("SelectedStore");
                OnPropertyChanged("PickersFilled");
            }
        }

        List<string> countTypeNames;
        public List<string> CountTypeNames
        {
            get
            {
                return countTypeNames;
            }
            set
            {
                countTypeNames = value;
                OnPropertyChanged("CountTypeNames");
            }
        }

        string selectedCountType;
        public string SelectedCountType
        {
            get
            {
                return selectedCountType;
            }
            set
            {
                selectedCountType = value;
                OnPropertyChanged("SelectedCountType");
                OnPropertyChanged("PickersFilled");
            }
        }

        DateTime selectedDate;
        public DateTime SelectedDate
        {
            get
            {
                return selectedDate;
            }
            set
            {
                selectedDate = value;
                OnPropertyChanged("SelectedDate");
                OnPropertyChanged("PickersFilled");
            }
        }

        /// <summary>
        /// Date picker range: from one year before the current time up to the business date.
        /// </summary>
        public DateTime MinimumDate => DateTime.Now.AddYears(-1);
        public DateTime MaximumDate => currentBizDate;

        /// <summary>
        /// SetDatePicker sets this flag and NonDailyDateIsChosen as opposites, so exactly one of
        /// the two date inputs is shown.
        /// </summary>
        bool dailyDateIsChosen;
        public bool DailyDateIsChosen
        {
            get
            {
                return dailyDateIsChosen;
            }
            set
            {
                dailyDateIsChosen = value;
                OnPropertyChanged("DailyDateIsChosen");
            }
        }

        bool nonDailyDateIsChosen;
        public bool NonDailyDateIsChosen
        {
            get
            {
                return nonDailyDateIsChosen;
            }
            set
            {
                nonDailyDateIsChosen = value;
                OnPropertyChanged("NonDailyDateIsChosen");
            }
        }

        /// <summary>
        /// Long-date strings ("D" format in the current culture), newest first; GetInventory parses
        /// the chosen one back into a date.
        /// </summary>
        List<string> nonDailyDates;
        public List<string> NonDailyDates
        {
            get
            {
                return nonDailyDates;
            }
            set
            {
                nonDailyDates = value;
                OnPropertyChanged("NonDailyDates");
            }
        }

        string selectedNonDailyDate;
        public string SelectedNonDailyDate
        {
            get
            {
                return selectedNonDailyDate;
            }
            set
            {
                selectedNonDailyDate = value;
                OnPropertyChanged("SelectedNonDailyDate");
            }
        }

        public ICommand GetInventoryCommand { get; private set; }
        /// <summary>
        /// For key 1 or 2, the date comes from the non-daily list, parsed back from its long-date
        /// text in the current culture; any other key uses SelectedDate. Either way it is sent as
        /// MM-dd-yyyy, together with the ID of the store found by name.
        /// </summary>
        async Task GetInventory()
        {
            int countType = GetCountTypeKeyFromValue(countTypes, SelectedCountType);
            string count_date = (countType == 1 || countType == 2)
                ? DateTime.Parse(SelectedNonDailyDate).ToString("MM-dd-yyyy")
                : SelectedDate.ToString("MM-dd-yyyy");

            await navigationHelper.NavigateTo(new InventoryPage(GetStoreFromName(stores, SelectedStore).ID, countType, count_date, email));
        }

        public ICommand SelectStoreCommand { get; private set; }
        void SelectStore()
        {
            // Reloads count types and week start for the newly selected store and jumps to its
            // first count type. The non-daily list stays as built for the previous selection until
            // SelectCountType runs.
            countTypes = GetStoreFromName(stores, SelectedStore).Config.InventCounts;
            weekStartDate = GetStoreFromName(stores, SelectedStore).Config.WeekStartDay;
            CountTypeNames = countTypes.Values.ToList();

            SelectedCountType = CountTypeNames[0];

            SetDatePicker(GetCountTypeKeyFromValue(countTypes, SelectedCountType) != 1 && GetCountTypeKeyFromValue(countTypes, SelectedCountType) != 2);
        }

        public ICommand SelectCountTypeCommand { get; private set; }
        void SelectCountType()
        {
            // A null or empty selection falls back to the first count type.
            if (SelectedCountType == null || SelectedCountType == string.Empty)
            {
                SelectedCountType = CountTypeNames[0];
            }

            SetDatePicker(GetCountTypeKeyFromValue(countTypes, SelectedCountType) != 1 && GetCountTypeKeyFromValue(countTypes, SelectedCountType) != 2);


            // Key 1 builds weekly dates from the store's week start; every other key builds
            // month-end dates, though the list is shown only for key 2. Both lists run from one
            // year before today up to today, using the calendar date rather than the business
            // date.
            NonDailyDates = GetCountTypeKeyFromValue(countTypes, SelectedCountType) == 1
                ? GetWeeklyDatesForDateRange(DateTime.Today.AddYears(-1), DateTime.Today.Date, weekStartDate)
                : GetMonthlyDatesForDateRange(DateTime.Today.AddYears(-1), DateTime.Today.Date);

            // If new rule selected, make the SelectedDate the first rule in the UPDATE date picker to show the right date
            nonDailyDatesIndex = 0;
            SelectedNonDailyDate = NonDailyDates[nonDailyDatesIndex];
        }

        public ICommand SelectNonDailyDateCommand { get; private set; }
        void SelectNonDailyDate()
        {
            // Acts only on the first call after SelectCountType: it re-applies the newest entry
            // and sets the index to -1. Later calls leave the user's choice alone until the count
            // type changes again.
            if (nonDailyDatesIndex == 0)
            {
                SelectedNonDailyDate = NonDailyDates[nonDailyDatesIndex];
                nonDailyDatesIndex = -1;
            }
        }

        #region helpers
        LoginModel.StoreInfoModel GetStoreFromName(List<LoginModel.StoreInfoModel> stores, string storeName)
        {
            // Returns null when no store has that name; with duplicate names, the first match
            // wins.
            return stores.FirstOrDefault(x => x.Name == storeName);
        }

        int GetCountTypeKeyFromValue(Dictionary<int, string> countTypes, string countTypeName)
        {
            // SingleOrDefault throws if two count types share a display name. With no match it
            // returns the default pair, whose key is 0, and 0 is treated as daily.
            return countTypes.SingleOrDefault(x => x.Value == countTypeName).Key;
        }

        // Count type determines the date picker type on inventory page
        public void SetDatePicker(bool isDaily)
        {
            DailyDateIsChosen = isDaily;
            NonDailyDateIsChosen = !isDaily;
        }

        List<string> GetWeeklyDatesForDateRange(DateTime startDate, DateTime endDate, int weeklyStartDate)
        {
            List<string> returnDates = new List<string>();
            // The weekday is weeklyStartDate minus 2, cast to DayOfWeek where Sunday is 0, so a
            // WeekStartDay of 3 maps to Monday.
            var firstDay = startDate.StartOfWeek((DayOfWeek)(weeklyStartDate - 2));
            // The first listed date must fall strictly after startDate; if the computed week start
            // does not, it moves one week forward.
            var currentDate = firstDay > startDate ? firstDay : firstDay.AddDays(7);
            // Steps seven days at a time, keeping dates up to and including endDate, then reverses
            // the list so the newest comes first.
            while (currentDate <= endDate)
            {
                returnDates.Add(currentDate.ToString("D"));
                currentDate = currentDate.AddDays(7);
            }
            returnDates.Reverse();
            return returnDates;
        }

        List<string> GetMonthlyDatesForDateRange(DateTime startDate, DateTime endDate)
        {
            var returnDates = new List<string>();
            // Starts at the last day of startDate's month, even when startDate falls earlier in
            // that month.
            var currentDate = new DateTime(startDate.Year, startDate.Month, DateTime.DaysInMonth(startDate.Year, startDate.Month));
            while (currentDate <= endDate)
            {
                returnDates.Add(currentDate.ToString("D"));
                // AddMonths alone would keep a short day: from the last day of February it lands
                // on March 28 or 29. Resetting to the month's last day at each step keeps every
                // entry on a true month end.
                DateTime next = currentDate.AddMonths(1);
                currentDate = new DateTime(next.Year, next.Month, DateTime.DaysInMonth(next.Year, next.Month));
            }
            // Reversed so the newest month end comes first, which SelectCountType selects by
            // default.
            returnDates.Reverse();
            return returnDates;
        }
        #endregion
    }
}
