/*
 * Builds its view model from Navigation plus the message type and optional table types, then loads
 * the XAML, binds it and sets the title.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enterprise.Models;
using Enterprise.Services;
using Enterprise.ViewModels;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComposeMessagePage : ContentPage
    {
        private ComposeMessageViewModel viewModel;

        /// <summary>
        /// Passes type and intTableTypes to the view model as given, and intTableTypes is null when
        /// omitted.
        /// </summary>
        public ComposeMessagePage(int type, List<Service.IntegerTableTypes> intTableTypes = null)
        {
            viewModel = new ComposeMessageViewModel(Navigation, type, intTableTypes);

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Compose Message";
        }
    }
}
