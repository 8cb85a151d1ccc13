/*
 * Offers two ways to open message details, by send time or by entId, and both constructors then
 * share the same setup.
 */
using System;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enterprise.ViewModels;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageDetailsPage : ContentPage
    {
        private readonly MessageDetailsViewModel viewModel;

        public MessageDetailsPage(DateTime sendTime)
        {
            viewModel = new MessageDetailsViewModel(Navigation, sendTime);

            InitializePage(viewModel);
        }

        public MessageDetailsPage(int entId)
        {
            viewModel = new MessageDetailsViewModel(Navigation, entId);

            InitializePage(viewModel);
        }

        /// <summary>
        /// The parameter has the same name as the field. Both constructors pass the field they just
        /// set, so the bound context is that field.
        /// </summary>
        private void InitializePage(MessageDetailsViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = viewModel;

            Title = "Message Details";
        }
    }
}
