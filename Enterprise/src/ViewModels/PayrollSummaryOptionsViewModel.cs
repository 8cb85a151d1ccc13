/*
 * Collects a store and a date range and opens the payroll summary page for them. The constructor
 * fills the store name list and preselects the first name. The date properties keep the start date
 * no later than the end date, and keep both dates within the two years before the current business
 * date. The business day rolls over at 07:00, so at 06:30 the latest date that can be picked is
 * yesterday's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MVVMHelper;
using Enterprise.Views;
using Utilities.UIHelpers;
using Xamarin.Forms;
using Enterprise.Models;
using static Enterprise.Models.LoginModel;

namespace Enterprise.ViewModels
{
    class PayrollSummaryOptionsViewModel : BaseNavigationViewModel
    {
        private List<string> storeNames;
        private string selectedStore;
        private List<StoreInfoModel> stores = new List<StoreInfoModel>();
        /// <summary>
        /// Before 07:00 the previous day counts as the business day; this value is the upper bound
        /// for MaximumEndDate and the anchor for MinimumStartDate.
        /// </summary>
        private DateTime currentBizDate = (DateTime.Now.Hour < 7) ? DateTime.Today.AddDays(-1) : DateTime.Today;
        /// <summary>
        /// Unlike currentBizDate, these two come from DateTime.Now, so the initial selections carry
        /// the current time of day.
        /// </summary>
        private DateTime selectedStartDate = (DateTime.Now.Hour < 7) ? DateTime.Now.AddDays(-1) : DateTime.Now;
        private DateTime selectedEndDate = (DateTime.Now.Hour < 7) ? DateTime.Now.AddDays(-1) : DateTime.Now;
        private DayOfWeek weekStartDay;
        #region Constructor
        public PayrollSummaryOptionsViewModel(INavigation navigation, List<StoreInfoModel> stores) : base(navigation)
        {
            this.stores = stores;
            // Subtracts 2 from the first store's configured week start and casts the result to
            // DayOfWeek; with no stores it falls back to 1, which is Monday.
            WeekStartDay = (DayOfWeek)(stores != null && stores.Count > 0 ? stores[0].Config.WeekStartDay - 2 : 1);
            StoreNames = stores.Select(x => x.Name).ToList();
            // Preselects the first name, so the stores list needs at least one entry.
            SelectedStore = StoreNames[0];
        }
        #endregion
        #region Private
        protected override void InitializeCommands()
        {
            ButtonHelper helper = new ButtonHelper(() => { ChangeCanExecuteCommands(); });
            // The lambda reads the selected dates and store when the command runs, not when it is
            // created.
            GetPayrollCommand = helper.CreateAsyncCommand(() => GetPayrollSummary(SelectedStartDate, SelectedEndDate, GetStoreIdFromName(SelectedStore)));
        }
        /// <summary>
        /// Passed to ButtonHelper as its callback; the cast requires the helper to produce a
        /// Command instance.
        /// </summary>
        private void ChangeCanExecuteCommands()
        {
            ((Command)GetPayrollCommand).ChangeCanExecute();
        }
        #endregion
        #region Public
        public List<string> StoreNames
        {
            get { return storeNames; }
            set { storeNames = value; OnPropertyChanged(nameof(StoreNames)); }
        }

        public string SelectedStore
        {
            get { return selectedStore; }
            set { selectedStore = value; OnPropertyChanged(nameof(SelectedStore)); }
        }

        public DateTime SelectedStartDate
        {
            get { return selectedStartDate; }
            set
            {
                selectedStartDate = value;
                OnPropertyChanged(nameof(SelectedStartDate));
                // MinimumEndDate is derived from the start date, so the end picker is told that
                // its lower bound has moved.
                OnPropertyChanged(nameof(MinimumEndDate));
            }
        }

        public DateTime MinimumStartDate
        {
            get { return currentBizDate.AddYears(-2); }
        }

        public DateTime MaximumStartDate
        {
            get { return SelectedEndDate; }
        }

        public DateTime SelectedEndDate
        {
            get { return selectedEndDate; }
            set
            {
                selectedEndDate = value;
                OnPropertyChanged(nameof(SelectedEndDate));
                // The start picker's upper bound follows the end date, so it is notified here as
                // well.
                OnPropertyChanged(nameof(MaximumStartDate));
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

        public DayOfWeek WeekStartDay
        {
            get { return weekStartDay; }
            set { weekStartDay = value; OnPropertyChanged(nameof(WeekStartDay)); }
        }

        public ICommand GetPayrollCommand { get; private set; }

        private async Task GetPayrollSummary(DateTime startDate, DateTime endDate, int storeId)
        {
            await navigationHelper.NavigateTo(new PayrollSummaryPage(startDate, endDate, storeId));
        }
        #endregion
        #region Helpers
        private int GetStoreIdFromName(string storeName)
        {
            // With duplicate store names, the ID of the first matching store is returned.
            return stores.FirstOrDefault(x => x.Name == storeName).ID;
        }
        #endregion
    }
}
