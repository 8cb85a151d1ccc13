/*
 * Inventory page shell. It hands the store, count type, date text and email to an
 * InventoryViewModel and binds the page to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enterprise.ViewModels;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryPage : ContentPage
    {
        private readonly InventoryViewModel viewModel;

        public InventoryPage(int storeId, int countType, string date, string email)
        {
            // The date arrives as text, not as a DateTime; the tests pass it in month-day-year
            // form with dashes.
            viewModel = new InventoryViewModel(Navigation, storeId, countType, date, email);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Inventory";
        }
    }
}
