/*
 * Labor breakdown report panel. It is a StackLayout rather than a page, bound to a
 * LaborBreakdownViewModel for a date range and a list of store numbers, with no title and no
 * Navigation.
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
    public partial class LaborBreakdownView : StackLayout
    {
        private readonly LaborBreakdownViewModel viewModel;

        public LaborBreakdownView(DateTime startDate, DateTime endDate, List<Service.IntegerTableTypes> storeNumbers)
        {
            viewModel = new LaborBreakdownViewModel(startDate, endDate, storeNumbers);

            InitializeComponent();

            BindingContext = viewModel;
        }
    }
}
