/*
 * Holds the sales-by-day-part report and lets the user drill down to the orders in one day part.
 * The constructor passes the report request to the navigation base. It keeps the first store's
 * number and the date range for later. Choosing a day part runs SelectDayPartCommand, which pushes
 * an OrdersPage with a request scoped to that store, range and day part, then clears the
 * selection.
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
    class SalesByDayPartViewModel : CLENavigationViewModel<SalesByDayPartPresentationModel>
    {
        int storeNumber;
        DateTime startDate;
        DateTime endDate;

        public SalesByDayPartViewModel(Xamarin.Forms.INavigation navigation, DateTime startDate, DateTime endDate, List<IntegerTableTypes> storeNumbers) : base(navigation, App.Service.GetSalesByDayPartAsync(startDate, endDate, storeNumbers))
        {
            // Only the first entry's ID is kept, so the drill-down always targets one store. An
            // empty list makes this indexer throw.
            storeNumber = storeNumbers[0].ID;
            this.startDate = startDate;
            this.endDate = endDate;
        }

        SalesByDayPartPresentationModel.DayPartPresentationObj selectedDayPart;
        public SalesByDayPartPresentationModel.DayPartPresentationObj SelectedDayPart
        {
            get
            {
                return selectedDayPart;
            }
            set
            {
                selectedDayPart = value;
                OnPropertyChanged(nameof(SelectedDayPart));
            }
        }

        public ICommand SelectDayPartCommand { get; private set; }

        /// <summary>
        /// Does nothing when no day part is selected. The selection is cleared only after the
        /// NavigateTo call finishes.
        /// </summary>
        async System.Threading.Tasks.Task SelectDayPart()
        {
            if (SelectedDayPart == null)
            {
                return;
            }

            // The orders request starts here and is handed to the new page as a task, using the
            // day part of the row that is currently selected.
            await navigationHelper.NavigateTo(new OrdersPage(
                    storeNumber, 
                    true, 
                    App.Service.GetOrderInfoByDayPartAsync(storeNumber, startDate, endDate, SelectedDayPart.DayPart)));

            SelectedDayPart = null;
        }

        protected override void InitializeBindableProperties(SalesByDayPartPresentationModel data)
        {
            DataIsAvailable = !(data.DayPartsList == null || data.DayPartsList.Count == 0);
        }

        protected override void InitializeCommands()
        {
            // The helper's callback refreshes CanExecute. The cast below requires
            // CreateAsyncCommand to return a Xamarin.Forms.Command, or it throws.
            ButtonHelper buttonHelper = new ButtonHelper(() =>
            {
                ChangeCanExecuteCommands();
            });

            SelectDayPartCommand = buttonHelper.CreateAsyncCommand(() => SelectDayPart());
        }

        void ChangeCanExecuteCommands()
        {
            ((Xamarin.Forms.Command)SelectDayPartCommand).ChangeCanExecute();
        }
    }
}
