/*
 * Lets the user pick a report, a date range and, for most reports, a set of stores, then opens the
 * reports page with them. Each store is wrapped in the nested Store class. Its bindable
 * ShowSelected flag is kept in step with the selectedStoreNumbers list by SelectStore and
 * SelectReport. The four top and bottom 20 reports need no stores: picking one hides the store
 * list, and GetSalesReportsCommand is enabled for them regardless of selection. Every other report
 * needs at least one store. Dates follow a 07:00 business-day rollover, the start date cannot be
 * after the end date, and the earliest start is two years back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using static Enterprise.Models.LoginModel;
using Enterprise.Utils;
using Enterprise.Views;
using MVVMHelper;
using Utilities;
using Utilities.UIHelpers;
using Xamarin.Forms;

namespace Enterprise.ViewModels
{
    public class ReportsOptionsViewModel : BaseNavigationViewModel
    {
		/// <summary>
		/// A selectable store row; ShowNotSelected is the inverse of ShowSelected, so the
		/// ShowSelected setter raises change notifications for both.
		/// </summary>
		public class Store : NotifyPropertyChange
		{
			private bool showSelected;

			public int StoreNumber { get; set; }
			public string StoreName { get; set; }
			public bool ShowSelected
			{
				get { return showSelected; }
				set {
					showSelected = value; OnPropertyChanged(nameof(ShowSelected)); OnPropertyChanged(nameof(ShowNotSelected));
				}
			}
			public bool ShowNotSelected
			{
				get { return !ShowSelected; }
			}
		}
        public ReportsOptionsViewModel(INavigation navigation, List<StoreInfoModel> stores) : base(navigation)
        {
			// Every store starts unselected, which matches the empty selectedStoreNumbers list.
			foreach (var store in stores) {
				Store s = new Store();
				s.StoreNumber = store.ID;
				s.StoreName = store.Name;
				s.ShowSelected = false;
				Stores.Add(s);
			}
            // Subtracts 1 from the first store's configured week start and casts the result to
            // DayOfWeek; with no stores it falls back to 1, which is Monday.
            WeekStartDay = (DayOfWeek)(stores != null && stores.Count > 0 ? stores[0].Config.WeekStartDay - 1 : 1);
            // Only reports whose Constants.Reports value is true are offered; the first becomes
            // the default, so at least one must be enabled.
            ReportNames = Constants.Reports.Where(x => x.Value).Select(x => x.Key).ToList();
            SelectedReport = ReportNames[0];
        }

        #region Private
        protected override void InitializeCommands()
        {
            ButtonHelper helper = new ButtonHelper(() => { ChangeCanExecuteCommands(); });
			SelectStoreCommand = new Command(() => { SelectStore(); });
            SelectReportCommand = new Command(()=>{ SelectReport(); });
            // Enabled for a top or bottom 20 report regardless of stores; otherwise at least one
            // store must be selected. SelectStore and SelectReport re-query this condition.
            GetSalesReportsCommand = helper.CreateAsyncCommand(() => GetSalesReport(), () => ReportIsTopBottomNetSalesOrLabor(SelectedReport) || selectedStoreNumbers.Count > 0);
        }

        private void ChangeCanExecuteCommands()
        {
            ((Command)GetSalesReportsCommand).ChangeCanExecute();
        }
        #endregion
        #region Public

        public List<Store> Stores
		{
			get { return stores; }
			set { stores = value; OnPropertyChanged(nameof(Stores)); }
		}

        public Store SelectedStore
        {
            get { return selectedStore; }
            set { selectedStore = value; OnPropertyChanged(nameof(SelectedStore)); }
        }
		public Store selectedStore;

        /// <summary>
        /// Store numbers in the order they were selected; this list mirrors the ShowSelected flags
        /// and sets the order in which GetSalesReport adds stores to its dictionary.
        /// </summary>
        private List<int> selectedStoreNumbers = new List<int>();
        public List<string> SelectedStoreNames
        {
            get { return selectedStoreNames; }
            set { selectedStoreNames = value; OnPropertyChanged(nameof(SelectedStoreNames)); }
        }
        private List<string> selectedStoreNames;

        public string SelectedBreakdownStore
        {
            get { return selectedBreakdownStore; }
            set { selectedBreakdownStore = value; OnPropertyChanged(nameof(SelectedBreakdownStore)); }
        }
        private string selectedBreakdownStore;

        private DateTime currentBizDate = (DateTime.Now.Hour < 7) ? DateTime.Today.AddDays(-1) : DateTime.Today;
        /// <summary>
        /// These use DateTime.Today, so the initial selections fall at midnight of the business
        /// date.
        /// </summary>
        private DateTime selectedStartDate = (DateTime.Now.Hour < 7) ? DateTime.Today.AddDays(-1) : DateTime.Today;

        private DateTime selectedEndDate = (DateTime.Now.Hour < 7) ? DateTime.Today.AddDays(-1) : DateTime.Today;
		private List<Store> stores = new List<Store>();

		public DateTime SelectedStartDate
        {
            get { return selectedStartDate; }
            set
            {
                selectedStartDate = value;
                OnPropertyChanged(nameof(SelectedStartDate));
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
        private DayOfWeek weekStartDay;

        public List<string> ReportNames
        {
            get { return reportNames; }
            set { reportNames = value; OnPropertyChanged(nameof(ReportNames)); }
        }
        private List<string> reportNames;

        public string SelectedReport
        {
            get { return selectedReport; }
            set
            {
                selectedReport = value;
                OnPropertyChanged(nameof(SelectedReport));
            }
        }
        private string selectedReport;

        public bool StoreListVisible
        {
            get { return storeListVisible; }
            set
            {
                storeListVisible = value; OnPropertyChanged(nameof(StoreListVisible));
            }
        }
        private bool storeListVisible = true;

		public ICommand SelectStoreCommand { get; private set; }

		private void SelectStore()
		{
			if (SelectedStore == null) { return; }
			// The list is updated from the flag's old value before the flag is flipped below;
			// doing these in the other order would add a store that is being deselected.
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
			// Clears the selection, so only the ShowSelected flags record which stores are chosen.
			SelectedStore = null;
		}

        public ICommand SelectReportCommand { get; private set; }

        private void SelectReport()
        {
            // For a top or bottom 20 report the store list is hidden, since those reports take no
            // store choice.
            StoreListVisible = !ReportIsTopBottomNetSalesOrLabor(SelectedReport);
            // Any change of report discards the store selection, both the number list and every
            // row flag, so the two stay in step.
            selectedStoreNumbers = new List<int>();
			foreach (Store s in Stores)
			{
				s.ShowSelected = false;
			}
			((Command)GetSalesReportsCommand).ChangeCanExecute();
        }

        public ICommand GetSalesReportsCommand { get; private set; }

        private async Task GetSalesReport()
        {
			// Names come from the row flags in Stores order, while the dictionary below follows
			// selectedStoreNumbers. The first name becomes the breakdown store, or null when
			// nothing is selected, e.g. for a top or bottom 20 report.
			SelectedStoreNames = Stores.Where(x => x.ShowSelected).Select(x => x.StoreName).ToList();
            SelectedBreakdownStore = SelectedStoreNames.Count == 0 ? null : SelectedStoreNames[0];

            Dictionary<int, string> storeNames = new Dictionary<int, string>();
            // Dictionary.Add throws on a repeated key, so each number may appear only once;
            // SelectStore keeps this by adding a number only when its row was unselected.
            foreach(var id in selectedStoreNumbers)
            {
				string name = Stores.FirstOrDefault(x => x.StoreNumber == id).StoreName;
				storeNames.Add(id, name);
			}
            await navigationHelper.NavigateTo(new ReportsPage(SelectedStartDate,SelectedEndDate,storeNames,SelectedReport));
        }
        #endregion
        #region Helpers
        private int GetStoreIdFromName(string storeName)
		{
			// A null name falls back to the first selected store number, which requires at least
			// one selection.
			if (storeName != null)
			{
				return Stores.FirstOrDefault(x => x.StoreName == storeName).StoreNumber;
			}
            else
            {
                return selectedStoreNumbers[0];
            }
		}


        private bool ReportIsTopBottomNetSalesOrLabor(string selectedReport)
        {
            // Exact, case-sensitive matches, so these titles must be spelled exactly like the keys
            // in Constants.Reports for the top and bottom 20 behaviour to apply.
            return (selectedReport == "Top 20 Stores By Net Sales") ||
                   (selectedReport == "Bottom 20 Stores By Net Sales") ||
                   (selectedReport == "Top 20 Stores By Labor %") ||
                   (selectedReport == "Bottom 20 Stores By Labor %");
        }
        #endregion
    }
}
