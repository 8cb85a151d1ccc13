/*
 * Creates a view model with this page's Navigation, loads the XAML, binds the view model and
 * titles the page "Messages".
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enterprise.ViewModels;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagesOptionsPage : ContentPage
    {
        private readonly MessagesOptionsViewModel viewModel;

        public MessagesOptionsPage()
        {
            viewModel = new MessagesOptionsViewModel(Navigation);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Messages";

        }
    }
}
