/*
 * Orders page shell. It binds an OrdersViewModel built from the store, whether the orders are
 * filtered, and a task for the orders, which is passed on unawaited.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Enterprise.Models;
using Enterprise.ViewModels;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrdersPage : ContentPage
    {
        private readonly OrdersViewModel viewModel;

        public OrdersPage(int storeNumber, bool isFilteredOrder, Task<OrderPresentationModel> orders)
        {
            viewModel = new OrdersViewModel(Navigation, storeNumber, isFilteredOrder, orders);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Orders";
        }
    }
}
