/*
 * Store selection page with two constructors. They differ only in whether store numbers already
 * chosen are passed to MultiStoreSelectionViewModel; both bind the page to that view model and
 * give it the same title.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Enterprise.ViewModels;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiStoreSelectionPage : ContentPage
    {
        private readonly MultiStoreSelectionViewModel viewModel;

        internal MultiStoreSelectionPage(List<NewReportsOptionsViewModel.Store> stores)
        {
            viewModel = new MultiStoreSelectionViewModel(Navigation, stores);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Select Stores";
        }

        /// <summary>
        /// selectedStoreNumbers holds store numbers as ints, not Store objects.
        /// </summary>
        internal MultiStoreSelectionPage(List<NewReportsOptionsViewModel.Store> stores, List<int> selectedStoreNumbers)
        {
            viewModel = new MultiStoreSelectionViewModel(Navigation, stores, selectedStoreNumbers);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Select Stores";
        }
    }
}
