/*
 * Lists a store's orders from a task supplied by the caller and opens the details page for a
 * chosen order. SelectOrderCommand passes the constructor's store number, the order number and the
 * parsed start time to OrderDetailsPage, then clears the selection. DataIsAvailable is true only
 * for a non-null, non-empty orders list.
 */
using System;
using Enterprise.Models;
using Enterprise.Views;
using MVVMHelper;
using Utilities.UIHelpers;
using Xamarin.Forms;
using Enterprise.Utils;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Enterprise.ViewModels
{
    class OrdersViewModel : CLENavigationViewModel<OrderPresentationModel>
    {
        private int storeNumber;
        public OrderPresentationModel.OrderObj selectedOrder;
        private bool ordInfoIsVisible;

        /// <summary>
        /// The store number is kept only for building the details page.
        /// </summary>
        public OrdersViewModel(INavigation navigation, int storeNumber, bool ordInfoIsVisible, Task<OrderPresentationModel> orderTask) : base(navigation, orderTask)
        {
            this.storeNumber = storeNumber;
            OrdInfoIsVisible = ordInfoIsVisible;

        }

        protected override void InitializeBindableProperties(OrderPresentationModel data)
        {
            DataIsAvailable = data.OrdersList != null && data.OrdersList.Count != 0;
        }

        protected override void InitializeCommands()
        {
            ButtonHelper buttonHelper = new ButtonHelper(() => ChangeCanExecuteCommands());

            HomeCommand = buttonHelper.CreateAsyncCommand(() => navigationHelper.NavigateToHome());

            SelectOrderCommand = buttonHelper.CreateAsyncCommand(() => SelectOrder());
        }

        private void ChangeCanExecuteCommands()
        {
            ((Command)HomeCommand).ChangeCanExecute();
            ((Command)SelectOrderCommand).ChangeCanExecute();
        }

        public OrderPresentationModel.OrderObj SelectedOrder
        {
            get { return selectedOrder; }
            set
            {
                selectedOrder = value;
                OnPropertyChanged("SelectedOrder");
            }
        }

        public bool OrdInfoIsVisible
        {
            get
            {
                return ordInfoIsVisible;
            }
            set
            {
                ordInfoIsVisible = value;
                OnPropertyChanged("OrdInfoIsVisible");
            }
        }

        public ICommand HomeCommand { get; private set; }
        public ICommand SelectOrderCommand { get; private set; }
        private async Task SelectOrder()
        {
            //If there is no order to go to, don't navigate
            if (SelectedOrder == null) return;

            await navigationHelper.NavigateTo(
                new OrderDetailsPage(storeNumber, SelectedOrder.OrdNumber, DateTime.Parse(SelectedOrder.OrdStartTime))
                );
            // Cleared only after the details page has been pushed, so no order stays selected once
            // the user returns.
            SelectedOrder = null;

        }

    }
}
