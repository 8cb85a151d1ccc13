/*
 * Sales-by-category report panel. It is a StackLayout bound to a SalesByCategoryViewModel for a
 * date range and store numbers, with no Navigation passed.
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
    public partial class SalesByCategoryView : StackLayout
    {
        private readonly SalesByCategoryViewModel viewModel;

        public SalesByCategoryView(DateTime startDate, DateTime endDate, List<Service.IntegerTableTypes> storeNumbers)
        {
            viewModel = new SalesByCategoryViewModel(startDate, endDate, storeNumbers);

            InitializeComponent();

            BindingContext = viewModel;
        }
    }
}
