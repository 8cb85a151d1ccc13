/*
 * Messages page shell. It binds a MessagesViewModel built from whether the inbox is selected and a
 * task that supplies the messages.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Enterprise.Models;
using Enterprise.ViewModels;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagesPage : ContentPage
    {
        private readonly MessagesViewModel viewModel;

        public MessagesPage(bool inboxIsSelected, Task<MessagesPresentationModel> messagesTask)
        {
            // The task is passed on without being awaited; waiting for it is left to the view
            // model.
            viewModel = new MessagesViewModel(Navigation, inboxIsSelected, messagesTask);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Messages";
        }
    }
}
