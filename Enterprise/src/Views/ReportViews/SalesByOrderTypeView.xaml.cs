/*
 * Sales-by-order-type report panel. It is a StackLayout bound to a SalesByOrderTypeViewModel that
 * receives Navigation, a date range and store numbers.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using Enterprise.Services;
using Enterprise.ViewModels.ReportViewModels;

namespace Enterprise.Views.ReportViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesByOrderTypeView : StackLayout
    {
        private readonly SalesByOrderTypeViewModel viewModel;

        public SalesByOrderTypeView(DateTime startDate, DateTime endDate, List<Service.IntegerTableTypes> storeNumbers)
        {
            viewModel = new SalesByOrderTypeViewModel(Navigation, startDate, endDate, storeNumbers);

            InitializeComponent();

            BindingContext = viewModel;
        }
    }
}
