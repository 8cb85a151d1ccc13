/*
 * Drives a reports page that shows one sales or labor report at a time inside a StackLayout
 * supplied by the view. Each constructor sets up a dictionary that maps report names to factories
 * building the report views for the date range and store. The two constructors differ in picker
 * visibility: the daily one shows a report picker for one store, and the multi-store one shows a
 * store picker when there are several stores. The select commands compare the picker values with
 * the last handled selections and only rebuild the layout's content when a value has changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using static Enterprise.Models.MobileSalesPresentationModel;
using Enterprise.Views.ReportViews;
using MVVMHelper;
using Utilities.UIHelpers;
using Xamarin.Forms;
using static Enterprise.Services.Service;

namespace Enterprise.ViewModels
{
    internal class ReportsViewModel : BaseNavigationViewModel
    {
        public bool pageInitialized = false;
        /// <summary>
        /// Keyed by the exact strings offered in ReportNames, so every name a picker can show must
        /// appear here or the lookup in SelectReport or SelectStore throws.
        /// </summary>
        public Dictionary<string, Func<StackLayout>> reportViews;
        /// <summary>
        /// Store ID that the store-specific report factories pass on; -1 when the multi-store
        /// constructor gets an empty dictionary.
        /// </summary>
        private int storeNumber;
        private Dictionary<int, string> storeDictionary;
        private DateTime startDate;
        private DateTime endDate;
        private DateTime currentBizDate;
        /// <summary>
        /// Last report and store the commands handled, used to skip rebuilding when the picker
        /// value is unchanged.
        /// </summary>
        private string previousSelectedReport;
        private string previousSelectedStore;
        private bool updatedInfoIsVisible = true;
        private bool reportPickerIsVisible;
        private List<string> reportNames;
        private string selectedReport;
        private bool storePickerIsVisible;
        private List<string> storeNames;
        private string selectedStore;


        // This constructor is used for all multi-store, date range-based reports
        public ReportsViewModel(INavigation navigation, DateTime startDate, DateTime endDate, Dictionary<int, string> storeDictionary, string reportName) : base(navigation)
        {
            // Picks the first key in the dictionary's enumeration order, so with stores {12:"A",
            // 40:"B"} the first report shows store 12, matching StoreNames[0] as "A".
            storeNumber = storeDictionary.Count == 0 ? -1 : storeDictionary.Keys.ToList()[0];
            InitializeReportViews(ref reportViews, startDate, startDate, endDate, storeNumber);
            this.storeDictionary = storeDictionary;
            this.startDate = startDate;
            this.endDate = endDate;
            UpdatedInfoIsVisible = false;
            SetPickerVisibility(false, storeDictionary.Count);
            ReportNames = new List<string> { reportName };
            // A one-item placeholder list when there are no stores keeps StoreNames[0] below from
            // throwing.
            StoreNames = storeDictionary.Count != 0 ? storeDictionary.Values.ToList() : new List<string>() { "null" };
            previousSelectedReport = ReportNames[0];
            previousSelectedStore = StoreNames[0];
        }

        // This constructor is used for daily, single-store reports
        public ReportsViewModel(INavigation navigation, PresentationSalesObj storeData, DateTime startDate, DateTime endDate, bool isCurrentBizDate) : base(navigation)
        {
            // DateTime.Parse throws if BizDate is not a parseable date string.
            currentBizDate = DateTime.Parse(storeData.BizDate);
            storeNumber = storeData.Store.StoreID;
            InitializeReportViews(ref reportViews, currentBizDate, startDate, endDate, storeNumber);
            UpdatedInfoIsVisible = true;
            IsCurrentBizDate = isCurrentBizDate;
            this.startDate = startDate;
            this.endDate = endDate;
            StoreName = $"Store {storeData.Store.StoreName}";
            LastUpdated = storeData.LastUpdated;
            SetPickerVisibility(true, 1);
            // Only these four store-specific reports are offered here, although the dictionary
            // holds more.
            ReportNames = new List<string>() { "Sales By Time", "Sales By Order Type", "Sales By Category", "Sales By Day Part" };
            // previousSelectedStore stays null in this mode because the store picker is hidden.
            previousSelectedReport = ReportNames[0];
        }

        protected override void InitializeCommands()
        {
            var helper = new ButtonHelper(() => { ChangeCanExecuteCommands(); });

            SelectReportCommand = new Command<StackLayout>(s => SelectReport(s));

            SelectStoreCommand = new Command<StackLayout>(s => SelectStore(s));

            LogoutCommand = helper.CreateAsyncCommand(() => 
            {
                // Log the user out.
                return App.Logout(navigation);
            }, null);
        }

        /// <summary>
        /// Re-queries whether LogoutCommand can run; the cast requires the helper to have produced
        /// a Command.
        /// </summary>
        private void ChangeCanExecuteCommands()
        {
            ((Command)LogoutCommand).ChangeCanExecute();
        }


        /// <summary>
        /// Factories are lambdas that capture the arguments, so a view is only built when a report
        /// is selected, and each selection builds a new instance. Changing the store means calling
        /// this again so the lambdas capture the new storeNumber.
        /// </summary>
        private void InitializeReportViews(ref Dictionary<string, Func<StackLayout>> reportViews, DateTime currentBizDate, DateTime startDate, DateTime endDate, int storeNumber)
        {
            reportViews = new Dictionary<string, Func<StackLayout>>
            {
                { "Sales By Time", () => new SalesByTimeView   (startDate, endDate, CreateIntegerTableTypes(storeNumber)) },
                { "Sales By Order Type", () => new SalesByOrderTypeView(startDate, endDate, CreateIntegerTableTypes(storeNumber)) },
                { "Sales By Category", () => new SalesByCategoryView(startDate, endDate, CreateIntegerTableTypes(storeNumber)) },
                { "Sales By Day Part", () => new SalesByDayPartView(startDate, endDate, CreateIntegerTableTypes(storeNumber))  },
                { "Labor Breakdown", () => new LaborBreakdownView(startDate, endDate, CreateIntegerTableTypes(storeNumber)) },
                { "Top 20 Stores By Net Sales", () => new TopBottomNetSalesAndLaborView(1, startDate, endDate) },
                { "Bottom 20 Stores By Net Sales", () => new TopBottomNetSalesAndLaborView(0, startDate, endDate) },
                { "Top 20 Stores By Labor %", () => new TopBottomNetSalesAndLaborView(3, startDate, endDate) },
                { "Bottom 20 Stores By Labor %", () => new TopBottomNetSalesAndLaborView(2, startDate, endDate) },
            };
        }

       

        #region View Bindings

        public bool ReportPickerIsVisible
        {
          get => reportPickerIsVisible;
          set
          {
             reportPickerIsVisible = value; 
             OnPropertyChanged(nameof(ReportPickerIsVisible));
          }
        }

        public List<string> ReportNames
        {
          get => reportNames;
          set
          {
             reportNames = value;
             OnPropertyChanged(nameof(ReportNames));
          }
        }

        public string SelectedReport
        {
          get => selectedReport;
          set
          {
             selectedReport = value;
             OnPropertyChanged(nameof(SelectedReport));
          }
        }


        public bool StorePickerIsVisible
        {
          get => storePickerIsVisible;
          set
          {
             storePickerIsVisible = value;
             OnPropertyChanged(nameof(StorePickerIsVisible));
          }
        }

        public List<string> StoreNames
        {
          get => storeNames;
          set
          {
             storeNames = value;
             OnPropertyChanged(nameof(StoreNames));
          }
        }

        public string SelectedStore
        {
          get => selectedStore;
          set
          {
             selectedStore = value;
             OnPropertyChanged(nameof(SelectedStore));
          }
        
        }
          

        public bool UpdatedInfoIsVisible
        {
           get => updatedInfoIsVisible;
           set
           {
            updatedInfoIsVisible = value;
            OnPropertyChanged(nameof(UpdatedInfoIsVisible));
           }
        }


        public Color LastUpdatedColor
        {
           // Shows the "red" resource only for the exact text "No data for today." and "green" for
           // anything else, null included. Both keys must exist in the application resources.
           get => LastUpdated == "No data for today." ? (Color)Application.Current.Resources["red"] : (Color)Application.Current.Resources["green"];
        }

        public bool IsCurrentBizDate { get; private set; }
        public string StoreName { get; private set; }
        public string LastUpdated { get; private set; }
        #endregion

        #region Commands

        public ICommand SelectReportCommand { get; private set; }
        /// <summary>
        /// A repeated selection is ignored. A new one sends the report name as a "PageTitle"
        /// message, then swaps the layout's only child for a freshly built view.
        /// </summary>
        private void SelectReport(StackLayout layout)
        {
            if(SelectedReport != previousSelectedReport)
            {
                MessagingCenter.Send(this, "PageTitle", SelectedReport);

                layout.Children.Clear();

                layout.Children.Add(reportViews[SelectedReport]());
            }
            // Updated even when unchanged, so the next call compares against the latest picker
            // value.
            previousSelectedReport = SelectedReport;
        }


        public ICommand SelectStoreCommand { get; private set; }
        /// <summary>
        /// Rebuilds the factory dictionary for the newly chosen store and redraws whichever report
        /// is selected. SelectedReport must hold a dictionary key at that point.
        /// </summary>
        private void SelectStore(StackLayout layout)
        {
            if(SelectedStore != previousSelectedStore)
            {
                // An unmatched name gives default(KeyValuePair).Key, which is 0.
                storeNumber = GetStoreIdFromName(storeDictionary, SelectedStore);
                InitializeReportViews(ref reportViews, startDate, startDate, endDate, storeNumber);

                layout.Children.Clear();

                layout.Children.Add(reportViews[SelectedReport]());
            }
            previousSelectedStore = SelectedStore;
        }

        public ICommand LogoutCommand { get; private set; }
        #endregion

        #region Helpers

        /// <summary>
        /// Wraps the single store ID in the list form the store-specific report views take.
        /// </summary>
        private List<IntegerTableTypes> CreateIntegerTableTypes(int storeNumber)
        {
            return new List<IntegerTableTypes> { new IntegerTableTypes { ID = storeNumber } };
        }


        private int GetStoreIdFromName(Dictionary<int, string> storeDictionary, string storeName)
        {
            // With duplicate store names, the first match in enumeration order wins.
            return storeDictionary.FirstOrDefault(x => x.Value == storeName).Key;
        }


        /// <summary>
        /// Daily mode shows only the report picker. Otherwise only the store picker shows, and only
        /// with more than one store: (false, 3) shows the store picker, and (false, 1) hides both.
        /// </summary>
        private void SetPickerVisibility(bool isDaily, int numberOfStores)
        {
            StorePickerIsVisible = !isDaily && numberOfStores > 1;
            ReportPickerIsVisible = isDaily;
        }
        #endregion
    }
}
