/*
 * Reports options page shell. It binds a ReportsOptionsViewModel over the login's list of stores.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Enterprise.ViewModels;
using static Enterprise.Models.LoginModel;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportsOptionsPage : ContentPage
    {
        private readonly ReportsOptionsViewModel viewModel;

        public ReportsOptionsPage(List<StoreInfoModel> stores)
        {
            viewModel = new ReportsOptionsViewModel(Navigation, stores);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Reports";
        }
    }
}
