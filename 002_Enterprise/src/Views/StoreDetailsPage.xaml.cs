using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using Enterprise.ViewModels;
using static Enterprise.Models.MobileSalesPresentationModel;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StoreDetailsPage : ContentPage
    {
        private readonly StoreDetailsViewModel viewModel;

        public StoreDetailsPage(PresentationSalesObj store, DateTime startDate, DateTime endDate, DashboardViewModel.DateRange dateRange)
        {
            viewModel = new StoreDetailsViewModel(Navigation, store, startDate, endDate);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Store Details";
        }
    }
}
