/*
 * Top and bottom net sales and labor panel. It is a StackLayout bound to a
 * TopBottomNetSalesAndLaborViewModel given a type and a date range, with no store list.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using Enterprise.ViewModels.ReportViewModels;

namespace Enterprise.Views.ReportViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopBottomNetSalesAndLaborView : StackLayout
    {
        private readonly TopBottomNetSalesAndLaborViewModel viewModel;

        public TopBottomNetSalesAndLaborView(int type, DateTime startDate, DateTime endDate)
        {
            // type is passed through exactly as given.
            viewModel = new TopBottomNetSalesAndLaborViewModel(type, startDate, endDate);

            InitializeComponent();

            BindingContext = viewModel;
        }
    }
}
