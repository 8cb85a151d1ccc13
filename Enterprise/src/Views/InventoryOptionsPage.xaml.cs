/*
 * Binds a view model built from Navigation, the store list and the email, and on later appearances
 * it may reset the view model's two date pickers.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Enterprise.Models.LoginModel;
using Enterprise.ViewModels;

namespace Enterprise.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryOptionsPage : ContentPage
    {
        private readonly InventoryOptionsViewModel viewModel;

        /// <summary>
        /// Set in the constructor. OnAppearing resets the date pickers only while this is false.
        /// </summary>
        private bool pageInitialized;

        public InventoryOptionsPage(List<StoreInfoModel> stores, string email)
        {
            viewModel = new InventoryOptionsViewModel(Navigation,stores,email);   

            InitializeComponent();

            BindingContext = viewModel;

            Title = "Inventory";

            pageInitialized = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!pageInitialized)
            {
                viewModel.SetDatePicker(false);
                viewModel.SetDatePicker(true);
            }
               
        }
    }
}
