/*
 * Labor percentage report as a full page. It binds a LaborPercentageBreakdownViewModel built from
 * net sales, a date range and store numbers, and sets its own title.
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
    public partial class LaborPercentageBreakdownView : ContentPage
    {
        private readonly LaborPercentageBreakdownViewModel viewModel;

        public LaborPercentageBreakdownView(double netSales, DateTime startDate, DateTime endDate, List<Service.IntegerTableTypes> storeNumbers)
        {
            // netSales is passed through unchanged, alongside the same date range and store list
            // the panels receive.
            viewModel = new LaborPercentageBreakdownViewModel(netSales, startDate, endDate, storeNumbers);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Labor %";
        }
    }
}
