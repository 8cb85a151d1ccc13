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

            // One card per KPI the settings enable, in their order; a card that opens a report or
            // list taps its command and is enabled when the command can run. The previous-period
            // cards are named for the date range, as the dashboard's columns are.
            DashboardViewModel.GetPrevSaleHeaders(dateRange, out string prevSaleHeader, out string prevSalePctHeader);
            foreach (var kpi in viewModel.PresentationModel.DetailsDataObjList)
            {
                var card = new StackLayout { Orientation = StackOrientation.Horizontal };
                card.Children.Add(new Label { Text = kpi.Name == "Prev Wk Day" ? prevSaleHeader : kpi.Name == "Prev Wk Day %" ? prevSalePctHeader : kpi.Name });
                card.Children.Add(new Label { Text = kpi.Value });
                if (viewModel.CardCommandDictionary.TryGetValue(kpi.Name, out var command))
                {
                    card.GestureRecognizers.Add(new TapGestureRecognizer { Command = command });
                    card.IsEnabled = command.CanExecute(null);
                }
                Cards.Children.Add(card);
            }
        }
    }
}
