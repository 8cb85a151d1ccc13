/*
 * Holds the sales-by-time report, which can show the same sales at quarter-hour, half-hour or hour
 * granularity. When the data arrives, all three lists are stored and the hour list is displayed
 * first. Each interval button's command swaps CurrentDisplayedTimeIntervalList to its list.
 * SetTimeIntervalSelected then sets exactly one selected flag and refreshes every command's
 * CanExecute. Because each command can run only while its own flag is false, the active interval's
 * button is disabled and the other two are enabled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Utilities;
using Xamarin.Forms;
using MVVMHelper;
using Enterprise.Models;
using static Enterprise.Services.Service;

namespace Enterprise.ViewModels.ReportViewModels
{
    class SalesByTimeViewModel : CLEViewModel<SalesByTimePresentationModel>
    {
        /// <summary>
        /// Identifies the three granularities and is used only to decide which selected flag
        /// becomes true.
        /// </summary>
        enum TimeInterval
        {
            QuarterHour,
            HalfHour,
            Hour
        }

        /// <summary>
        /// The displayed list always refers to one of the three stored lists below. Switching
        /// intervals changes this reference, not the contents.
        /// </summary>
        List<SalesByTimePresentationModel.SalesObj> currentDisplayedTimeIntervalList;
        List<SalesByTimePresentationModel.SalesObj> salesByQuarterHourData;
        List<SalesByTimePresentationModel.SalesObj> salesByHalfHourData;
        List<SalesByTimePresentationModel.SalesObj> salesByHourData;
        public SalesByTimeViewModel(DateTime startDate, DateTime endDate, List<IntegerTableTypes> storeNumbers) : base(App.Service.GetSalesDataByTimeAsync(startDate, endDate, storeNumbers))
        {

            // Called directly from the constructor because SetTimeIntervalSelected casts all three
            // commands. They must exist before any interval switch runs.
            InitializeCommands();
        }

        protected override void InitializeBindableProperties(SalesByTimePresentationModel data)
        {
            // Availability is judged from the quarter-hour list alone. The half-hour and hour
            // lists are not checked.
            DataIsAvailable = !(data.QuarterHourDataObjList == null || data.QuarterHourDataObjList.Count == 0);
            SalesByQuarterHourData = data.QuarterHourDataObjList;
            SalesByHalfHourData = data.HalfHourDataObjList;
            SalesByHourData = data.HourDataObjList;
            // Showing the hour list first matches hourIsSelected starting as true, so the hour
            // button starts disabled.
            CurrentDisplayedTimeIntervalList = SalesByHourData;
        }

        public List<SalesByTimePresentationModel.SalesObj> CurrentDisplayedTimeIntervalList
        {
            get
            {
                return currentDisplayedTimeIntervalList;
            }
            private set
            {
                currentDisplayedTimeIntervalList = value;
                OnPropertyChanged(nameof(CurrentDisplayedTimeIntervalList));
            }
        }

        public List<SalesByTimePresentationModel.SalesObj> SalesByQuarterHourData
        {
            get
            {
                return salesByQuarterHourData;
            }
            private set
            {
                salesByQuarterHourData = value;
                OnPropertyChanged(nameof(SalesByQuarterHourData));
            }
        }

        public List<SalesByTimePresentationModel.SalesObj> SalesByHalfHourData
        {
            get
            {
                return salesByHalfHourData;
            }
            private set
            {
                salesByHalfHourData = value;
                OnPropertyChanged(nameof(SalesByHalfHourData));
            }
        }

        public List<SalesByTimePresentationModel.SalesObj> SalesByHourData
        {
            get
            {
                return salesByHourData;
            }
            private set
            {
                salesByHourData = value;
                OnPropertyChanged(nameof(SalesByHourData));
            }
        }

        bool quarterIsSelected;
        public bool QuarterIsSelected
        {
            get
            {
                return quarterIsSelected;
            }

            set
            {
                quarterIsSelected = value;
                OnPropertyChanged(nameof(QuarterIsSelected));
            }
        }

        bool halfIsSelected;
        public bool HalfIsSelected
        {

            get
            {
                return halfIsSelected;


            }

            set
            {
                halfIsSelected = value;
                OnPropertyChanged(nameof(HalfIsSelected));
            }
        }

        /// <summary>
        /// Starts true, unlike the other two flags, because the hour list is the one shown first.
        /// </summary>
        bool hourIsSelected = true;
        public bool HourIsSelected
        {
            get
            {
                return hourIsSelected;
            }

            set
            {
                hourIsSelected = value;
                OnPropertyChanged(nameof(HourIsSelected));
            }
        }

        /// <summary>
        /// The setter throws away its value, so this property always reads null.
        /// </summary>
        public object selectedRow;
        public object SelectedRow
        {
            get { return selectedRow; }
            set
            {
                // Forces update on property since OnPropertyChanged only populates on value change
                selectedRow = null;
                OnPropertyChanged(nameof(SelectedRow));
            }
        }

        public ICommand QuarterHourTimeIntervalCommand { get; private set; }

        void ChangeDisplayedTimeIntervalDataToQuarterHour()
        {
            CurrentDisplayedTimeIntervalList = SalesByQuarterHourData;
            SetTimeIntervalSelected(TimeInterval.QuarterHour);
        }

        public ICommand HalfHourTimeIntervalCommand { get; private set; }

        void ChangeDisplayedTimeIntervalDataToHalfHour()
        {
            CurrentDisplayedTimeIntervalList = SalesByHalfHourData;
            SetTimeIntervalSelected(TimeInterval.HalfHour);
        }

        public ICommand HourTimeIntervalCommand { get; private set; }

        void ChangeDisplayedTimeIntervalDataToHour()
        {
            CurrentDisplayedTimeIntervalList = SalesByHourData;
            SetTimeIntervalSelected(TimeInterval.Hour);
        }

        /// <summary>
        /// Exactly one flag ends up true. For example, for HalfHour the flags become Quarter false,
        /// Half true and Hour false. Each ChangeCanExecute call then re-reads the flags, so only
        /// the half-hour command becomes disabled.
        /// </summary>
        void SetTimeIntervalSelected(TimeInterval interval)
        {
            QuarterIsSelected = interval == TimeInterval.QuarterHour;
            HalfIsSelected = interval == TimeInterval.HalfHour;
            HourIsSelected = interval == TimeInterval.Hour;
            ((Command)QuarterHourTimeIntervalCommand).ChangeCanExecute();
            ((Command)HalfHourTimeIntervalCommand).ChangeCanExecute();
            ((Command)HourTimeIntervalCommand).ChangeCanExecute();
        }

        void InitializeCommands()
        {
            // Each canExecute is the negation of its own flag. Without the ChangeCanExecute calls
            // above, the buttons would keep showing their old enabled state.
            QuarterHourTimeIntervalCommand = new Command(() => ChangeDisplayedTimeIntervalDataToQuarterHour(), () => !QuarterIsSelected);
            HalfHourTimeIntervalCommand = new Command(() => ChangeDisplayedTimeIntervalDataToHalfHour(), () => !HalfIsSelected);
            HourTimeIntervalCommand = new Command(() => ChangeDisplayedTimeIntervalDataToHour(), () => !HourIsSelected);
        }
    }
}
