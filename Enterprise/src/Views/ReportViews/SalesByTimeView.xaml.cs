/*
 * Sales-by-time report panel. It is a StackLayout bound to a SalesByTimeViewModel for a date range
 * and store numbers, without Navigation.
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
    public partial class SalesByTimeView : StackLayout
    {
        private readonly SalesByTimeViewModel viewModel;

        public SalesByTimeView(DateTime startDate, DateTime endDate, List<Service.IntegerTableTypes> storeNumbers)
        {
            viewModel = new SalesByTimeViewModel(startDate, endDate, storeNumbers);

            InitializeComponent();

            BindingContext = viewModel;
        }
    }
}
