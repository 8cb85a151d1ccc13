/*
 * Creates its view model with this page's Navigation, loads the XAML, binds the view model as the
 * page's context and sets the title.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enterprise.Models;
using Enterprise.ViewModels;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComposeMessageOptionsPage : ContentPage
    {
        private readonly ComposeMessageOptionsViewModel viewModel;

        public ComposeMessageOptionsPage()
        {
            viewModel = new ComposeMessageOptionsViewModel(Navigation);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Compose Message";
        }
    }
}
