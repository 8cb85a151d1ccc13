/*
 * Shows one order's line details, loaded by a GetOrderDetailsAsync call made in the constructor
 * and handed to the base class. When the data arrives, DataIsAvailable is set only if the details
 * list exists and has entries.
 */
using Enterprise.Models;
using Enterprise.Utils;
using MVVMHelper;
using System;
using System.Windows.Input;
using Utilities.UIHelpers;
using Xamarin.Forms;

namespace Enterprise.ViewModels
{
    class OrderDetailsViewModel : CLENavigationViewModel<OrderDetailsPresentationModel>
    {

        private object selectedRow;

        public OrderDetailsViewModel(INavigation navigation, int storeNumber, int orderNumber, DateTime bizDate) : base(navigation, App.Service.GetOrderDetailsAsync(storeNumber, orderNumber, bizDate))
        {
        }

        protected override void InitializeBindableProperties(OrderDetailsPresentationModel data)
        {
            DataIsAvailable = data.OrderDetailsList != null && data.OrderDetailsList.Count != 0;
        }

        protected override void InitializeCommands()
        {
            ButtonHelper buttonHelper = new ButtonHelper(() => ChangeCanExecuteCommands());

             HomeCommand = buttonHelper.CreateAsyncCommand(() => navigationHelper.NavigateToHome());
        }

        private void ChangeCanExecuteCommands()
        {
            ((Command)HomeCommand).ChangeCanExecute();
        }

        public object SelectedRow
        {
            get
            {
                return selectedRow;
            }
            set
            {
                // Ignores the assigned value and stores null, so a tapped row never stays
                // selected.
                selectedRow = null;
                OnPropertyChanged("SelectedRow");
            }
        }

        public ICommand HomeCommand { get; private set; }
    }
}
