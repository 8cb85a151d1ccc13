/*
 * Holds the sales-by-order-type report with drill-down into orders. The base receives the report
 * request. The first store's number and the date range are kept so that choosing an order type can
 * open an OrdersPage. That page receives a request filtered by the selected OrdType. Once
 * navigation completes, the selection is set back to null.
 */
using System;
using System.Windows.Input;
using Utilities;
using Enterprise.Models;
using MVVMHelper;
using static Enterprise.Services.Service;
using System.Collections.Generic;
using Enterprise.Views;
using Utilities.UIHelpers;

namespace Enterprise.ViewModels.ReportViewModels
{
    class SalesByOrderTypeViewModel : CLENavigationViewModel<SalesByOrderTypePresentationModel>
    {
        int storeNumber;
        DateTime startDate;
        DateTime endDate;

        public SalesByOrderTypeViewModel(Xamarin.Forms.INavigation navigation, DateTime startDate, DateTime endDate, List<IntegerTableTypes> storeNumbers) : base(navigation, App.Service.GetSalesByOrdTypeAsync(startDate, endDate, storeNumbers))
        {
            // Reads index 0 only. With an empty store list the list indexer throws, and any
            // further stores are ignored for the drill-down.
            storeNumber = storeNumbers[0].ID;
            this.startDate = startDate;
            this.endDate = endDate;
        }

        SalesByOrderTypePresentationModel.SalesObj selectedOrderType;
        public SalesByOrderTypePresentationModel.SalesObj SelectedOrderType
        {
            get
            {
                return selectedOrderType;
            }
            set
            {
                selectedOrderType = value;
                OnPropertyChanged(nameof(SelectedOrderType));
            }
        }

        public ICommand SelectOrderTypeCommand { get; private set; }

        /// <summary>
        /// Returns early without navigating when SelectedOrderType is null.
        /// </summary>
        async System.Threading.Tasks.Task SelectOrderType()
        {
            if (SelectedOrderType == null)
            {
                return;
            }

            // The selected row's OrdType, together with the stored store and dates, scopes the
            // orders request that is passed to the page.
            await navigationHelper.NavigateTo(new OrdersPage(
                    storeNumber,
                    true,
                    App.Service.GetOrderInfoByOrderTypeAsync(storeNumber, startDate, endDate, SelectedOrderType.OrdType)));

            // Clearing happens only after the awaited navigation, so the row stays selected until
            // then.
            SelectedOrderType = null;
        }

        protected override void InitializeBindableProperties(SalesByOrderTypePresentationModel data)
        {
            DataIsAvailable = !(data.DataObjList == null || data.DataObjList.Count == 0);
        }

        protected override void InitializeCommands()
        {
            // Creating commands through the helper links them to ChangeCanExecuteCommands. That
            // method casts to Xamarin.Forms.Command, so the created command must be of that type.
            ButtonHelper buttonHelper = new ButtonHelper(() =>
            {
                ChangeCanExecuteCommands();
            });

            SelectOrderTypeCommand = buttonHelper.CreateAsyncCommand(() => SelectOrderType());
        }

        void ChangeCanExecuteCommands()
        {
            ((Xamarin.Forms.Command)SelectOrderTypeCommand).ChangeCanExecute();
        }
    }
}
