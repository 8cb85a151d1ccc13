/*
 * Order details page shell. It binds an OrderDetailsViewModel for one order number in one store on
 * one business date.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using Enterprise.ViewModels;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderDetailsPage : ContentPage
    {
        private readonly OrderDetailsViewModel viewModel;

        public OrderDetailsPage(int storeNumber, int ordNumber, DateTime bizDate)
        {
            viewModel = new OrderDetailsViewModel(Navigation, storeNumber, ordNumber, bizDate);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Order Details";
        }
    }
}
