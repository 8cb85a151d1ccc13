/*
 * Builds the detail screen for one store from its sales summary. The constructor keeps the summary
 * and the date range, turns the summary into a presentation model for the cards, and maps card
 * titles to commands. Each card command opens a report, an order list or a labor view for this
 * store and date range. Its can-execute predicate reads the matching summary value and enables the
 * card only when that value is above zero. Values stored as text must parse in the current
 * culture, or evaluating the predicate throws.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using MVVMHelper;
using Utilities;
using Utilities.UIHelpers;
using Xamarin.Forms;
using Enterprise.Views;
using Enterprise.Models;
using Enterprise.Services;
using Enterprise.Utils;
using Enterprise.Utils.ModelTransformers;
using Enterprise.Views.ReportViews;

namespace Enterprise.ViewModels
{
    /// <summary>
    /// Detail cards for one store. Each card opens a report, and its button is enabled only when
    /// its value is above zero.
    /// </summary>
    class StoreDetailsViewModel : BaseNavigationViewModel
    {
        public StoreDetailsViewModel(INavigation navigation, MobileSalesPresentationModel.PresentationSalesObj data, DateTime startDate, DateTime endDate) : base(navigation)
        {
            // The dictionary stores the command objects the properties hold at this moment.
            // Assigning a property later does not update the entry.
            CardCommandDictionary = new Dictionary<string, ICommand>
                {
                    { "Net Sales", NetSalesCommand },
                    { "Labor", LaborCommand },
                    { "Labor %", LaborPercentageCommand },
                    { "Open Orders", OpenOrdersCommand },
                    { Constants.KPI.OrdMaxCnt, OrdMaxCntCommand },
                    { "Clocked In", ClockedInCommand },
                };
            // The commands built in InitializeCommands read these values when they run, not when
            // they are created, so they always see the range and summary held at tap time.
            StartDate = startDate;
            EndDate = endDate;
            StoreData = data;
            // The transformer is given the same summary it transforms. Its result also supplies
            // IsCurrentBizDate, which the net sales report needs.
            PresentationModel = (new StoreDetailsModelTransformer(data)).Transform(data);
        }

        /// <summary>
        /// Kept private because it is only passed on to the reports and order queries opened from
        /// the cards.
        /// </summary>
        DateTime StartDate { get; set; }
        DateTime EndDate { get; set; }

        /// <summary>
        /// Holds the raw summary, whose money and percentage fields are text. Every enablement
        /// check parses them again on each evaluation.
        /// </summary>
        public MobileSalesPresentationModel.PresentationSalesObj StoreData { get; private set; }

        StoreDetailsPresentationModel presentationModel;
        public StoreDetailsPresentationModel PresentationModel
        {
            get { return presentationModel; }
            set
            {
                presentationModel = value;
                OnPropertyChanged(nameof(PresentationModel));
            }
        }

        /// <summary>
        /// Adds a fixed prefix to the store name, so a name of "12" shows as "Store 12".
        /// </summary>
        public string StoreName
        {
            get { return "Store " + StoreData.Store.StoreName; }
        }

        public Color LastUpdatedColor
        {
            // Compares against the exact sentinel text. Any other text, including other wording
            // for no data, shows green.
            get { return StoreData.LastUpdated == "No data for today." ? (Color)Application.Current.Resources["red"] : (Color)Application.Current.Resources["green"]; }
        }

        public ICommand LogoutCommand { get; private set; }
        public Dictionary<string, ICommand> CardCommandDictionary;
        public ICommand NetSalesCommand { get; set; }
        public ICommand LaborCommand { get; set; }
        public ICommand LaborPercentageCommand { get; set; }
        public ICommand OpenOrdersCommand { get; set; }
        public ICommand OrdMaxCntCommand { get; set; }
        public ICommand ClockedInCommand { get; set; }

        public List<string> cardMoneyValueList = new List<string>
        {
            "Net Sales",
            "Same Wk LY",
            "GC Sold $",
            "Chk Avg"
        };

        protected override void InitializeCommands()
        {
            ButtonHelper buttonHelper = new ButtonHelper(() =>
            {
                ChangeCanExecuteCommands();
            });

            // Logout passes this screen's navigation, so the app can leave the store view from
            // here.
            LogoutCommand = buttonHelper.CreateAsyncCommand(() => { return App.Logout(navigation); });

            // NumberStyles.Currency accepts symbols and group separators such as "$1,234.50" in
            // the current culture. Text that cannot be parsed throws.
            NetSalesCommand = buttonHelper.CreateAsyncCommand(() => navigationHelper.NavigateTo(
                new ReportsPage(StoreData, StartDate, EndDate, PresentationModel.IsCurrentBizDate)),
                    () => { return Double.Parse(StoreData.NetSales, System.Globalization.NumberStyles.Currency) > 0; });

            // The labor report takes a map from store ID to name, which here holds just this
            // store.
            LaborCommand = buttonHelper.CreateAsyncCommand(() => navigationHelper.NavigateTo(
                new ReportsPage(StartDate, EndDate, new Dictionary<int, string> { { StoreData.Store.StoreID, StoreData.Store.StoreName} }, "Labor Breakdown")),
                    () => { return Double.Parse(StoreData.LaborAmt, System.Globalization.NumberStyles.Currency) > 0; });

            // Trims percent signs from both ends before parsing, so "12.5%" gives 12.5 and enables
            // the card, while "0%" gives 0 and disables it.
            LaborPercentageCommand = buttonHelper.CreateAsyncCommand(() => navigationHelper.NavigateTo(
                new LaborPercentageBreakdownView(Double.Parse(StoreData.NetSales, System.Globalization.NumberStyles.Currency), StartDate, EndDate,
                new List<Service.IntegerTableTypes>
                    {
                        new Service.IntegerTableTypes() { ID = StoreData.Store.StoreID }
                    })),
                        () => { return decimal.Parse(StoreData.LaborPct.Trim(new char[] { '%' })) > 0; });

            // The open-order query asks the service for orders of the Open type for this one store
            // in the date range. The card is enabled only while the summary counts at least one
            // open order.
            OpenOrdersCommand = buttonHelper.CreateAsyncCommand(() => navigationHelper.NavigateTo(
                new OrdersPage(
                    StoreData.Store.StoreID,
                    false,
                    App.Service.GetOrderInfoAsync(StoreData.Store.StoreID, StartDate, EndDate, Service.OrdInfoType.Open)
                )),
                    () => { return StoreData.OpenOrders > 0; });

            // The threshold is read from the persistent cache when the card is tapped. A threshold
            // saved on the settings screen after this screen opened is therefore already used in
            // the query.
            OrdMaxCntCommand = buttonHelper.CreateAsyncCommand(() => navigationHelper.NavigateTo(
                new OrdersPage(
                    StoreData.Store.StoreID,
                    true,
                    App.Service.GetOrderInfoAsync(StoreData.Store.StoreID, StartDate, EndDate, Service.OrdInfoType.OrdMaxAmt, CacheManager.Instance.GetPersistentEntry<decimal>(CacheManager.Keys.OrdMaxAmt), true)
                )),
                    () => { return StoreData.MaxOrdCnt > 0; });

            // This card is enabled by the clocked-in count, but it opens the same labor percentage
            // view as the Labor % card. The view takes the parsed net sales and a list that holds
            // only this store.
            ClockedInCommand = buttonHelper.CreateAsyncCommand(() => navigationHelper.NavigateTo(
                new LaborPercentageBreakdownView(Double.Parse(StoreData.NetSales, System.Globalization.NumberStyles.Currency), StartDate, EndDate,
                new List<Service.IntegerTableTypes>
                    {
                        new Service.IntegerTableTypes() { ID = StoreData.Store.StoreID }
                    })),
                        () => { return StoreData.ClockedCnt > 0; });
        }

        /// <summary>
        /// Passed to the button helper as its callback. It re-evaluates all seven predicates, so
        /// each card's enabled state follows the current summary values.
        /// </summary>
        void ChangeCanExecuteCommands()
        {
            ((Command)LogoutCommand).ChangeCanExecute();
            ((Command)NetSalesCommand).ChangeCanExecute();
            ((Command)LaborCommand).ChangeCanExecute();
            ((Command)LaborPercentageCommand).ChangeCanExecute();
            ((Command)OpenOrdersCommand).ChangeCanExecute();
            ((Command)OrdMaxCntCommand).ChangeCanExecute();
            ((Command)ClockedInCommand).ChangeCanExecute();
        }
    }
}
