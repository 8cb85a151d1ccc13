/*
 * Map page for one driver. It builds a DriverWebviewViewModel for the driver and store, binds it,
 * and copies its Source_URL into the MapView control.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using Enterprise.ViewModels;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriverWebviewPage : ContentPage
    {
        private readonly DriverWebviewViewModel viewModel;

        public DriverWebviewPage(int driverKey, int storeNumber, string driverName, Action callback)
        {
            // The callback is handed to the view model unchanged; this page never calls it.
            viewModel = new DriverWebviewViewModel(Navigation, driverKey, storeNumber, driverName, callback);

            InitializeComponent();

            BindingContext = viewModel;

            // The web view's properties are set here from the view model.
            MapView.SourceUri = viewModel.Source_URL;
            // MapView exists only after InitializeComponent, so these assignments must follow it.
            // They run once and do not track later changes to Source_URL.
            MapView.ViewIsVisible = true;

            Title = "Map";
        }
    }
}
