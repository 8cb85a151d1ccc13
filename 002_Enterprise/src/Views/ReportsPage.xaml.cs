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
    }
}
