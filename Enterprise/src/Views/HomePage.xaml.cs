/*
 * Home page. It binds a HomeViewModel built from the login data and email, then places one
 * HomeGridButton per entry of that view model's button list into HomeButtons.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enterprise.Models;
using Enterprise.ViewModels;
using Enterprise.Views.UserControls;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        private readonly HomeViewModel viewModel;

        public HomePage(LoginModel data, string email)
        {
            viewModel = new HomeViewModel(Navigation, data, email);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Home";

            // The tiles come from the view model's button list; a tile the account may not use is
            // shown disabled.
            foreach (var button in viewModel.homeButtonList)
            {
                // Tiles are added in list order and only once, at construction, so entries added
                // to homeButtonList later do not appear.
                HomeButtons.Children.Add(new HomeGridButton
                {
                    Text = button.Name,
                    Source = button.Source,
                    ButtonCommand = button.Command,
                    IsEnabled = button.Enabled
                });
            }
        }
    }
}
