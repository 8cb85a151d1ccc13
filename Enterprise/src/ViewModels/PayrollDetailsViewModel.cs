/*
 * Shows one employee's payroll for a date range, either as overall totals or as the detail of a
 * single week. Data comes from either a GetPayrollDetailsAsync task or an already loaded model.
 * With the task, InitializeBindableProperties caches the data under
 * CacheManager.Keys.PayrollDetails and then picks out the employee. With a loaded model, the
 * second constructor picks out the employee itself. The picker shows "Employee Totals" followed by
 * "Week N" for each week key. SelectWeekCommand reads the chosen label back and switches the two
 * visibility flags; for a week, it also fills the StackLayout it is given with one card per detail
 * entry.
 */
using System;
using System.Collections.Generic;
using Enterprise.Utils;
using System.Windows.Input;
using Enterprise.Models;
using static Enterprise.Models.PayrollDetailsPresentationModel;
using Xamarin.Forms;
using Utilities;
using Enterprise.Views.UserControls;
using MVVMHelper;
using Utilities.UIHelpers;

namespace Enterprise.ViewModels
{
    class PayrollDetailsViewModel : CLENavigationViewModel<PayrollDetailsPresentationModel>
    {
        public int empKey;
        private PayrollDetailsPresentationModel.WeeklyEmployeePayrollDetails employeePayrollData;
        private PayrollDetailsPresentationModel.PayrollWeekDetails payrollWeekDetails;
        private bool totalDetailsVisible = true;
        private string dateRange;
        private List<int> weeksList;
        private List<string> displayWeeksList;
        private string selectedWeek;
        private bool weekDetailsVisible;
        private EmployeeLaborTypeHoursTotal selectedLaborHour;
        private PayrollDetailsPresentationModel.PresentationPayrollDetails selectedPayrollDetails;

        public PayrollDetailsViewModel(INavigation navigation, DateTime startDate, DateTime endDate, int storeNumber, int empKey) : base(navigation, App.Service.GetPayrollDetailsAsync(startDate, endDate, storeNumber))
        {
            this.empKey = empKey;
            // The "d" format is the current culture's short date pattern, so this text follows the
            // device's locale.
            DateRange = startDate.ToString("d") + " - " + endDate.ToString("d");
        }

        public PayrollDetailsViewModel(INavigation navigation, DateTime startDate, DateTime endDate, PayrollDetailsPresentationModel data, int empKey) : base(navigation, data)
        {
            this.empKey = empKey;
            InitializeEmployeeData(empKey);
            DateRange = startDate.ToString("d") + " - " + endDate.ToString("d");
        }

        protected override void InitializeBindableProperties(PayrollDetailsPresentationModel data)
        {
            CacheManager.Instance.AddEntry(CacheManager.Keys.PayrollDetails, data);
            InitializeEmployeeData(empKey);
        }

        protected override void InitializeCommands()
        {
            ButtonHelper buttonHelper = new ButtonHelper(() => ChangeCanExecuteCommands());
            // The command parameter is the StackLayout to fill. The week label is read from
            // SelectedWeek when the command runs, not when it is created.
            SelectWeekCommand = new Command<StackLayout>(l => SelectWeek(SelectedWeek, l));

            LogoutCommand = buttonHelper.CreateAsyncCommand(() => App.Logout(navigation));
        }
        private void ChangeCanExecuteCommands()
        {
            ((Command)LogoutCommand).ChangeCanExecute();
        }

        private void InitializeEmployeeData(int empKey)
        {
            // Picks this employee's entry by empKey, then builds the week keys in the order the
            // dictionary enumerates them, and the labels from those keys. SelectedWeek starts on
            // the first label, "Employee Totals", which matches the initial state of totals shown
            // and week details hidden.
            EmployeePayrollData = base.Data.EmployeePayrollDetails[empKey];
            WeeksList = new List<int>(EmployeePayrollData.WeeklyPayrollDetailsDictionary.Keys);
            DisplayWeeksList = ConstructDisplayWeeksList(WeeksList);
            SelectedWeek = DisplayWeeksList[0];
        }

        #region Properties

        /// <summary>
        /// The two views are mutually exclusive: SetCurrentViewVisibility turns exactly one of the
        /// matching flags on.
        /// </summary>
        private enum PayrollDetailsViews { EmployeeTotals, WeekDetails };

        public WeeklyEmployeePayrollDetails EmployeePayrollData
        {
            get
            {
                return employeePayrollData;
            }
            set
            {
                employeePayrollData = value;
                OnPropertyChanged("EmployeePayrollData");
            }
        }

        public PayrollWeekDetails PayrollWeekDetails
        {
            get
            {
                return payrollWeekDetails;
            }
            set
            {
                payrollWeekDetails = value;
                OnPropertyChanged("PayrollWeekDetails");
            }
        }

        public string DateRange
        {
            get
            {
                return dateRange;
            }
            set
            {
                dateRange = value;
                OnPropertyChanged("DateRange");
            }
        }

        public List<int> WeeksList
        {
            get
            {
                return weeksList;
            }
            set
            {
                weeksList = value;
                OnPropertyChanged("WeeksList");
            }
        }
        public List<string> DisplayWeeksList
        {
            get
            {
                return displayWeeksList;
            }
            set
            {
                displayWeeksList = value;
                OnPropertyChanged("DisplayWeeksList");
            }
        }

        public string SelectedWeek
        {
            get
            {
                return selectedWeek;
            }
            set
            {
                selectedWeek = value;
                OnPropertyChanged("SelectedWeek");
            }
        }

        public ICommand SelectWeekCommand { get; private set; }

        public bool TotalDetailsVisible
        {
            get
            {
                return totalDetailsVisible;
            }
            set
            {
                totalDetailsVisible = value;
                OnPropertyChanged("TotalDetailsVisible");
            }
        }

        public bool WeekDetailsVisible
        {
            get
            {
                return weekDetailsVisible;
            }
            set
            {
                weekDetailsVisible = value;
                OnPropertyChanged("WeekDetailsVisible");
            }
        }

        public EmployeeLaborTypeHoursTotal SelectedLaborHour
        {
            get { return selectedLaborHour; }
            set
            {
                // The assigned value is ignored and null is stored, so a tapped labor row does not
                // stay selected. SelectedPayrollDetails below works the same way.
                selectedLaborHour = null;
                OnPropertyChanged("SelectedLaborHour");
            }
        }

        public PresentationPayrollDetails SelectedPayrollDetails
        {
            get { return selectedPayrollDetails; }
            set
            {
                selectedPayrollDetails = null;
                OnPropertyChanged("SelectedPayrollDetails");
            }
        }

        #endregion

        #region PageMethods

        private void SelectWeek(string week, StackLayout layout)
        {
            // This literal must match the first entry added by ConstructDisplayWeeksList. Any
            // other label is treated as a week and parsed.
            if (week == "Employee Totals")
            {
                SetCurrentViewVisibility(PayrollDetailsViews.EmployeeTotals);
            }
            else
            {
                // ParseWeekString turns the label back into the dictionary key, so "Week 3"
                // becomes 3. That number must be one of the keys the labels were built from.
                PayrollWeekDetails = EmployeePayrollData.WeeklyPayrollDetailsDictionary[ParseWeekString(week)];
                PopulateStackLayout(PayrollWeekDetails.PayrollDetailsForWeek, layout);
                SetCurrentViewVisibility(PayrollDetailsViews.WeekDetails);
            }
        }
        
        public ICommand LogoutCommand { get; private set; }
        
        private void PopulateStackLayout(IList<PresentationPayrollDetails> list, StackLayout stackLayout)
        {
            // Cleared first, so choosing another week replaces the previous week's cards rather
            // than adding to them.
            stackLayout.Children.Clear();

            foreach (PresentationPayrollDetails detail in list)
            {
                stackLayout.Children.Add(new DayPayrollDetailCard(detail));
            }
        }

        private void SetCurrentViewVisibility(PayrollDetailsViews currentView)
        {
            TotalDetailsVisible = (currentView == PayrollDetailsViews.EmployeeTotals);
            WeekDetailsVisible = (currentView == PayrollDetailsViews.WeekDetails);
        }

        private List<string> ConstructDisplayWeeksList(List<int> weeksList)
        {
            List<string> result = new List<string>();
            // Week keys 1 and 2 give "Employee Totals", "Week 1" and "Week 2". ParseWeekString
            // relies on the "Week " prefix with its single space.
            result.Add("Employee Totals");
            foreach (int week in weeksList)
            {
                result.Add("Week " + week);
            }
            return result;
        }

        private int ParseWeekString(string weekString)
        {
            // Takes the token after the first space. A label without a space makes the index throw
            // IndexOutOfRangeException, and a non-numeric token makes Int32.Parse throw
            // FormatException.
            return Int32.Parse(weekString.Split(' ')[1]);
        }
        #endregion
    }
}
