/*
 * Binds a view model built from Navigation and the given stores, and tells that view model to shut
 * down when the page leaves view.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enterprise.Models;
using Enterprise.ViewModels;
using Enterprise.Models.DriverModels;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriverTrackerPage : ContentPage
    {
        private readonly DriverTrackerViewModel viewModel;

        public DriverTrackerPage(List<DriversStoresPresentationModel> validStores)
        {
            viewModel = new DriverTrackerViewModel(Navigation, validStores);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Drive";
        }

        /// <summary>
        /// OnDisappearing also runs when another page is pushed over this one, so OnDestroy is
        /// called then as well, not only when the page is popped.
        /// </summary>
        protected override void OnDisappearing()
        {
            viewModel.OnDestroy();

            base.OnDisappearing();
        }
    }
}
