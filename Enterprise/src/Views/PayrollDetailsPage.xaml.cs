/*
 * Payroll details page with two constructors for the same view model. One passes a store number,
 * the other a PayrollDetailsPresentationModel already in hand; both also pass a date range and an
 * employee key.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using Enterprise.Models;
using Enterprise.ViewModels;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayrollDetailsPage : ContentPage
    {
        private readonly PayrollDetailsViewModel viewModel;

        public PayrollDetailsPage(DateTime startDate, DateTime endDate, int storeNumber, int empKey)
        {
            viewModel = new PayrollDetailsViewModel(Navigation, startDate, endDate, storeNumber, empKey);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Payroll Details";
        }

        /// <summary>
        /// This overload carries no store number; the data object takes its place.
        /// </summary>
        public PayrollDetailsPage(DateTime startDate, DateTime endDate, PayrollDetailsPresentationModel data, int empKey)
        {
            viewModel = new PayrollDetailsViewModel(Navigation, startDate, endDate, data, empKey);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Payroll Details";
        }
    }
}
