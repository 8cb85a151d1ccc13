/*
 * Payroll options page shell. It binds a PayrollSummaryOptionsViewModel over the login's list of
 * stores.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Enterprise.ViewModels;
using static Enterprise.Models.LoginModel;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayrollSummaryOptionsPage : ContentPage
    {
        private readonly PayrollSummaryOptionsViewModel viewModel;

        public PayrollSummaryOptionsPage(List<StoreInfoModel> stores)
        {
            viewModel = new PayrollSummaryOptionsViewModel(Navigation, stores);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Payroll";
        }
    }
}
