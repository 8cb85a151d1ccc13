using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enterprise.ViewModels;
using static Enterprise.Models.MobileSalesPresentationModel;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupDetailsPage : ContentPage
    {
        private readonly GroupDetailsViewModel viewModel;

        public GroupDetailsPage(SalesGroupObj group, DashboardViewModel.DateRange dateRange)
        {
            viewModel = new GroupDetailsViewModel(group);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Group Details";
        }
    }
}
