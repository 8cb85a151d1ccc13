/*
 * Group details page. It binds a GroupDetailsViewModel for one sales group, then sets three column
 * labels in code: two from the dashboard's date-range header rule and one from a KPI constant.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enterprise.ViewModels;
using Enterprise.Utils;
using static Enterprise.Models.MobileSalesPresentationModel;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupDetailsPage : ContentPage
    {
        private readonly GroupDetailsViewModel viewModel;

        public GroupDetailsPage(SalesGroupObj group, DashboardViewModel.DateRange dateRange)
        {
            // The date range is not given to the view model; it only shapes the header texts
            // below.
            viewModel = new GroupDetailsViewModel(group);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Group Details";

            // The previous-period and small-order names follow the date range and the threshold,
            // as the dashboard's columns do.
            DashboardViewModel.GetPrevSaleHeaders(dateRange, out string prevSaleHeader, out string prevSalePctHeader);
            // The named labels exist only after InitializeComponent, which is why these lines come
            // after it.
            PrevSalesLabel.Text = prevSaleHeader;
            PrevSalesPctLabel.Text = prevSalePctHeader;
            OrdMaxCntLabel.Text = Constants.KPI.OrdMaxCnt;
        }
    }
}
