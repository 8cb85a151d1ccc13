/*
 * Shows the payroll summary for one store and date range, sorts it by column, and opens an
 * employee's payroll details. The base class receives the summary fetch task from the constructor
 * and passes the result to InitializeBindableProperties. RefreshListCommand repeats the fetch
 * through LoadData. A cached PayrollDetails entry is reused when an employee is opened. That entry
 * is removed whenever summary data is loaded or reloaded, so details are not carried across
 * summaries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Enterprise.Models;
using MVVMHelper;
using Enterprise.Views;
using Utilities;
using Utilities.UIHelpers;
using Xamarin.Forms;

namespace Enterprise.ViewModels
{
    class PayrollSummaryViewModel : CLENavigationViewModel<PayrollSummaryPresentationModel>
    {
        private DateTime startDate;
        private DateTime endDate;
        private int storeId;
        #region Constructors

        /// <summary>
        /// The fetch starts as the base constructor argument, before the fields below are assigned;
        /// the fields are kept for the refresh and select commands.
        /// </summary>
        public PayrollSummaryViewModel(INavigation navigation, DateTime startDate, DateTime endDate, int storeId) : base(navigation, App.Service.GetPayrollSummaryAsync(startDate, endDate, storeId))
        {
            // Drops details cached for an earlier summary, so the first employee opened from this
            // one gets a fresh fetch.
            CacheManager.Instance.RemoveEntry(CacheManager.Keys.PayrollDetails);
            this.startDate = startDate;
            this.endDate = endDate;
            this.storeId = storeId;
        }
        #endregion
        #region Private
        protected override void InitializeBindableProperties(PayrollSummaryPresentationModel data)
        {
            PayrollSummaryList = data.PayrollSummary;
            // False for both a null list and an empty one, e.g. a store with no payroll rows in
            // the range.
            DataIsAvailable = data.PayrollSummary != null && data.PayrollSummary.Count > 0;
        }
        protected override void InitializeCommands()
        {
            ButtonHelper helper = new ButtonHelper(() => { ChangeCanExecuteCommands(); });
            RefreshListCommand = new Command(async () => await RefreshPayrollList(startDate, endDate, storeId));
            SelectEmployeeCommand = helper.CreateAsyncCommand(() => SelectEmployee(startDate,endDate,storeId));
            SortByEmployeeCommand = new Command<string>((label) =>
            {
                // Each sort starts from Data.PayrollSummary, the loaded result, and replaces only
                // the bound list, so Data keeps its original order; the label from the view is
                // passed through to ListHelper.
                PayrollSummaryList = ListHelper.SortByColumn(Data.PayrollSummary, (x) =>
                {
                    return x.EmpName;
                }, label, true);
            });
            SortByShiftTypeCommand = new Command<string>((label) =>
            {
                PayrollSummaryList = ListHelper.SortByColumn(Data.PayrollSummary, (x) =>
                {
                    return x.LaborType;
                }, label, true);
            });
            SortByHoursCommand = new Command<string>((label) =>
            {
                PayrollSummaryList = ListHelper.SortByColumn(Data.PayrollSummary, (x) =>
                {
                    // The two hour columns pass false, where the employee and labor-type columns
                    // pass true.
                    return x.RegHrs;
                }, label, false);
            });
            SortByOTHoursCommand = new Command<string>((label) =>
            {
                PayrollSummaryList = ListHelper.SortByColumn(Data.PayrollSummary, (x) =>
                {
                    return x.OTHrs;
                }, label, false);
            });
            LogoutCommand = helper.CreateAsyncCommand(() => App.Logout(navigation));
        }
        /// <summary>
        /// These casts require the helper's commands to be Command instances; the refresh and sort
        /// commands are plain Commands and are not refreshed here.
        /// </summary>
        private void ChangeCanExecuteCommands()
        {
            ((Command)SelectEmployeeCommand).ChangeCanExecute();
            ((Command)LogoutCommand).ChangeCanExecute();
        }
        #endregion
        #region Public

        public List<PayrollSummaryPresentationModel.PayrollSummaryObj> PayrollSummaryList
        {
            get { return payrollSummaryList; }
            set { payrollSummaryList = value; OnPropertyChanged(nameof(PayrollSummaryList)); }
        }

        public PayrollSummaryPresentationModel.PayrollSummaryObj SelectedEmployee
        {
            get { return selectedEmployee; }
            set { selectedEmployee = value; OnPropertyChanged(nameof(SelectedEmployee)); }
        }
        private List<PayrollSummaryPresentationModel.PayrollSummaryObj> payrollSummaryList;
        private PayrollSummaryPresentationModel.PayrollSummaryObj selectedEmployee;

        public ICommand SortByEmployeeCommand { get; private set; }

        public ICommand SortByHoursCommand { get; private set; }

        public ICommand SortByOTHoursCommand { get; private set; }

        public ICommand SortByShiftTypeCommand { get; private set; }

        public ICommand LogoutCommand { get; private set; }

        public ICommand SelectEmployeeCommand { get; private set; }

        private async Task SelectEmployee(DateTime startDate, DateTime endDate, int storeNumber)
        {
            // With nothing selected there is no navigation; this includes the state left by the
            // reset at the end of this method.
            if (SelectedEmployee == null)
            {
                return;
            }
            // When details are cached, the page gets the cached model instead of the store number,
            // which avoids a new fetch.
            if (CacheManager.Instance.CacheEntries.ContainsKey(CacheManager.Keys.PayrollDetails))
            {
                await navigationHelper.NavigateTo(new PayrollDetailsPage(startDate, endDate,
                                CacheManager.Instance.GetEntry<PayrollDetailsPresentationModel>(CacheManager.Keys.PayrollDetails),
                                SelectedEmployee.EmpKey));
            }
            else
            {
                await navigationHelper.NavigateTo(new PayrollDetailsPage(startDate, endDate, storeNumber, SelectedEmployee.EmpKey));
            }
            // Clears the selection once navigation has completed, so no employee stays selected.
            SelectedEmployee = null;
        }

        public ICommand RefreshListCommand { get; private set; }

        private async Task RefreshPayrollList(DateTime startDate, DateTime endDate, int storeNumber)
        {
            // IsRefreshing is turned off before the reload starts, not after it finishes.
            IsRefreshing = false;
            await LoadData(App.Service.GetPayrollSummaryAsync(startDate, endDate, storeNumber));
            // Removed after the reload, so details cached against the old summary are not reused.
            CacheManager.Instance.RemoveEntry(CacheManager.Keys.PayrollDetails);
        }

        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set { isRefreshing = value; OnPropertyChanged(nameof(IsRefreshing)); }
        }
        private bool isRefreshing;
        #endregion

    }
}
