/*
 * Host page for reports. Either constructor builds a ReportsViewModel and binds to it: one from a
 * date range, a store dictionary and a report name, the other from one store's sales object and a
 * current-business-date flag. The report content is added only on first appearance, when
 * OnAppearing picks the first report and store, adds the view that reportViews supplies for that
 * report, and subscribes to title messages.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using Enterprise.ViewModels;
using static Enterprise.Models.MobileSalesPresentationModel;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportsPage : ContentPage
    {
        private readonly ReportsViewModel viewModel;

        public ReportsPage(DateTime startDate, DateTime endDate, Dictionary<int, string> stores, string reportName)
        {
            viewModel = new ReportsViewModel(Navigation, startDate, endDate, stores, reportName);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Reports";
        }

        public ReportsPage(PresentationSalesObj store, DateTime startDate, DateTime endDate, bool isCurrentBizDate)
        {
            viewModel = new ReportsViewModel(Navigation, store, startDate, endDate, isCurrentBizDate);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Reports";
        }

        /// <summary>
        /// The first time the page shows, the first report (and store) is picked and its view
        /// shown; later picks swap the view, and the view model's "PageTitle" message names it.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // pageInitialized lives on the view model. Returning to this page fires OnAppearing
            // again, and this check keeps it from re-adding the view or subscribing twice.
            if (!viewModel.pageInitialized)
            {
                // Passing viewModel as the source limits the subscription to messages from this
                // page's own view model.
                MessagingCenter.Subscribe<ReportsViewModel, string>(this, "PageTitle", (sender, title) => Title = title, viewModel);
                viewModel.SelectedReport = viewModel.ReportNames[0];
                // If StoreNames is null, the store stays null instead of throwing. ReportNames
                // must hold at least one entry, or the line above throws.
                viewModel.SelectedStore = viewModel.StoreNames?[0];
                Title = viewModel.SelectedReport;
                // reportViews holds a function per report name, and the function's result is the
                // view added here.
                ReportLayout.Children.Add(viewModel.reportViews[viewModel.SelectedReport]());
                viewModel.pageInitialized = true;
            }
        }
    }
}
