/*
 * Serves as the navigation root the app starts on, binding a view model that gets this page's
 * Navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enterprise.ViewModels;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        private readonly LoginViewModel viewModel;

        public LoginPage()
        {
            viewModel = new LoginViewModel(Navigation);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Login";
        }
    }
}
