/*
 * Payroll summary page shell. It binds a PayrollSummaryViewModel for one store over a start and
 * end date.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using Enterprise.ViewModels;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayrollSummaryPage : ContentPage
    {
        private readonly PayrollSummaryViewModel viewModel;

        public PayrollSummaryPage(DateTime startDate, DateTime endDate, int storeId)
        {
            viewModel = new PayrollSummaryViewModel(Navigation, startDate, endDate, storeId);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Payroll Summary";
        }
    }
}
