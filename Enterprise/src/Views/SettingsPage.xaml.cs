/*
 * Settings page shell. It binds a SettingsViewModel built from this page's Navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enterprise.ViewModels;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        private readonly SettingsViewModel viewModel;

        public SettingsPage()
        {
            viewModel = new SettingsViewModel(Navigation);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Settings";
        }
    }
}
