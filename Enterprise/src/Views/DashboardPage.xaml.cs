/*
 * Dashboard page shell. It builds a DashboardViewModel from this page's Navigation and either one
 * date or a sales group with start and end dates, loads the XAML, and binds the page to that view
 * model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using Enterprise.ViewModels;
using static Enterprise.Models.MobileSalesPresentationModel;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : ContentPage
    {
        private readonly DashboardViewModel viewModel;

        public DashboardPage(DateTime date)
        {
            viewModel = new DashboardViewModel(Navigation, date);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Dashboard";
        }

        /// <summary>
        /// This overload scopes the dashboard to one sales group over a date range instead of a
        /// single date.
        /// </summary>
        public DashboardPage(SalesGroupObj group, DateTime startDate, DateTime endDate)
        {
            viewModel = new DashboardViewModel(Navigation, group, startDate, endDate);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Dashboard";
        }
    }
}
