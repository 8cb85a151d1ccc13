/*
 * Bindable date-range picker bar. Each tab (today, year, month and week to date, the last 30 or 60
 * days, the last 12 months) sets StartDate to its own anchor date and EndDate to the current
 * business date, then runs RangeSelectionCommand. The minus and plus day steps shrink the range to
 * a single day next to the current start. Anchor dates are recomputed when WeekStartDay changes.
 * Any change to StartDate or EndDate, whether from the tabs or from a binding, recomputes which
 * tab flags are true so the XAML can highlight them.
 */
using System;
using System.Windows.Input;
using Utilities.Extensions;
using Xamarin.Forms;

namespace Enterprise.Views.UserControls
{
    public partial class DateTabBar : StackLayout
    {
        /// <summary>
        /// The business day rolls over at 07:00, so at 06:30 it is still the previous day. The
        /// value is computed once, when the control is created, and the tab commands never refresh
        /// it.
        /// </summary>
        private DateTime currentBizDate = DateTime.Now.Hour < 7 ? DateTime.Today.AddDays(-1) : DateTime.Today;

        /// <summary>
        /// Chooses the layout mode; the ShowLast12Months setter applies it to the named XAML
        /// elements.
        /// </summary>
        private bool showLast12Months;

        private bool todaySelected;

        /// <summary>
        /// These flags are set only by UpdateDateTabs, and each raises a change notification for
        /// its XAML highlight.
        /// </summary>
        public bool TodaySelected
        {
            get => todaySelected;
            set
            {
                todaySelected = value;
                OnPropertyChanged(nameof(TodaySelected));
            }
        }
        private bool ytdSelected;

        public bool YTDSelected
        {
            get => ytdSelected;
            set
            {
                ytdSelected = value;
                OnPropertyChanged(nameof(YTDSelected));
            }
        }
        private bool mtdSelected;

        public bool MTDSelected
        {
            get => mtdSelected;
            set
            {
                mtdSelected = value;
                OnPropertyChanged(nameof(MTDSelected));
            }
        }
        private bool wtdSelected;

        public bool WTDSelected
        {
            get => wtdSelected;
            set
            {
                wtdSelected = value;
                OnPropertyChanged(nameof(WTDSelected));
            }
        }
        private bool last30DaysSelected;

        public bool Last30DaysSelected
        {
            get => last30DaysSelected;
            set
            {
                last30DaysSelected = value;
                OnPropertyChanged(nameof(Last30DaysSelected));
            }
        }
        private bool last60DaysSelected;

        public bool Last60DaysSelected
        {
            get => last60DaysSelected;
            set
            {
                last60DaysSelected = value;
                OnPropertyChanged(nameof(Last60DaysSelected));
            }
        }
        private bool last12MonthsSelected;

        public bool Last12MonthsSelected
        {
            get => last12MonthsSelected;
            set
            {
                last12MonthsSelected = value;
                OnPropertyChanged(nameof(Last12MonthsSelected));
            }
        }

        /// <summary>
        /// Each anchor is the start date of one tab, and every tab pairs it with currentBizDate as
        /// the end. All of them stay DateTime.MinValue until SetDateTabTimes runs.
        /// </summary>
        private DateTime yearDate;
        private DateTime monthDate;
        private DateTime weekDate;
        private DateTime last30DaysDate;
        private DateTime last60DaysDate;
        private DateTime last12MonthsDate;

        /// <summary>
        /// Changing StartDate refreshes the tab flags and the minus step's CanExecute (StartDate
        /// &gt; MinStartDate). Changing EndDate does the same for the plus step (EndDate &lt;
        /// MaxEndDate).
        /// </summary>
        public static BindableProperty StartDateProperty = BindableProperty.Create(nameof(StartDate), typeof(DateTime), typeof(DateTabBar), defaultValue: DateTime.MinValue, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((DateTabBar)bindable).DateChanged(((DateTabBar)bindable).MinusDayCommand));
        public static BindableProperty EndDateProperty = BindableProperty.Create(nameof(EndDate), typeof(DateTime), typeof(DateTabBar), defaultValue: DateTime.MinValue, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((DateTabBar)bindable).DateChanged(((DateTabBar)bindable).PlusDayCommand));
        /// <summary>
        /// With the DateTime.MinValue default, the minus step is allowed for any later start. The
        /// plus step stays disabled until MaxEndDate is set past EndDate.
        /// </summary>
        public static BindableProperty MinStartDateProperty = BindableProperty.Create(nameof(MinStartDate), typeof(DateTime), typeof(DateTabBar), defaultValue: DateTime.MinValue, BindingMode.TwoWay);
        public static BindableProperty MaxEndDateProperty = BindableProperty.Create(nameof(MaxEndDate), typeof(DateTime), typeof(DateTabBar), defaultValue: DateTime.MinValue, BindingMode.TwoWay);
        public static BindableProperty WeekStartDayProperty = BindableProperty.Create(nameof(WeekStartDay), typeof(DayOfWeek), typeof(DateTabBar), defaultValue: DayOfWeek.Monday, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((DateTabBar)bindable).SetDateTabTimes(((DateTabBar)bindable).currentBizDate, (DayOfWeek)newValue));
        public static BindableProperty RangeSelectionCommandProperty = BindableProperty.Create(nameof(RangeSelectionCommand), typeof(ICommand), typeof(DateTabBar), defaultValue: null, BindingMode.TwoWay);

        public DateTime StartDate
        {
            get => (DateTime)GetValue(StartDateProperty);
            set => SetValue(StartDateProperty, value);
        }
        
        public DateTime EndDate
        {
            get => (DateTime)GetValue(EndDateProperty);
            set => SetValue(EndDateProperty, value);
        }

        /// <summary>
        /// A new date, set here or by a binding, re-evaluates the tab flags and the day step on
        /// its side.
        /// </summary>
        private void DateChanged(ICommand dayStepCommand)
        {
            UpdateDateTabs();
            ((Command)dayStepCommand).ChangeCanExecute();
        }

        public DateTime MinStartDate
        {
            get => (DateTime)GetValue(MinStartDateProperty);
            set => SetValue(MinStartDateProperty, value);
        }

        public DateTime MaxEndDate
        {
            get => (DateTime)GetValue(MaxEndDateProperty);
            set => SetValue(MaxEndDateProperty, value);
        }

        public DayOfWeek WeekStartDay
        {
            get => (DayOfWeek)GetValue(WeekStartDayProperty);
            // Tab anchor dates are computed when WeekStartDay changes, here or by a binding;
            // until then they stay DateTime.MinValue and no range tab can match.
            set => SetValue(WeekStartDayProperty, value);
        }

        public ICommand RangeSelectionCommand
        {
            get => (ICommand)GetValue(RangeSelectionCommandProperty);
            set => SetValue(RangeSelectionCommandProperty, value);
        }

        /// <summary>
        /// True shows the Last 12 Months and Today tabs and hides the last 30 or 60 days tabs and
        /// the plus step; false reverses both sets.
        /// </summary>
        public bool ShowLast12Months
        {
            get => showLast12Months;
            set
            {
                showLast12Months = value;
                Last12MonthsTab.IsVisible = value;
                TodayTab.IsVisible = value;
                TodaySeparator.IsVisible = value;
                LastDaysTabs.IsVisible = !value;
                PlusDayTab.IsVisible = !value;
            }
        }

        /// <summary>
        /// The constructor assigns these commands, and the tab gestures bind to them.
        /// </summary>
        public ICommand TodayCommand { get; set; }
        public ICommand YTDCommand { get; set; }
        public ICommand MTDCommand { get; set; }
        public ICommand WTDCommand { get; set; }
        public ICommand Last30DaysCommand { get; set; }
        public ICommand Last60DaysCommand { get; set; }
        public ICommand Last12MonthsCommand { get; set; }

        public ICommand MinusDayCommand { get; private set; }
        /// <summary>
        /// Collapses the range to the single day before the current start. For example, a range
        /// from the 10th to the 20th becomes the 9th to the 9th. Each assignment fires that
        /// property's change callback.
        /// </summary>
        private void MinusDay()
        {
            var newDate = StartDate.AddDays(-1);
            StartDate = newDate;
            EndDate = newDate;

            UpdateDateTabs();

            RangeSelectionCommand?.Execute(null);
        }
        public ICommand PlusDayCommand { get; private set; }
        /// <summary>
        /// Also counts from StartDate, not EndDate, so a range from the 10th to the 20th becomes
        /// the 11th to the 11th.
        /// </summary>
        private void PlusDay()
        {
            var newDate = StartDate.AddDays(1);
            EndDate = newDate;
            StartDate = newDate;

            RangeSelectionCommand?.Execute(null);
        }

        public DateTabBar()
        {
            // The named elements and gestures used below exist only after InitializeComponent.
            InitializeComponent();

            // These CanExecute checks are re-run through ChangeCanExecute whenever StartDate or
            // EndDate changes.
            MinusDayCommand = new Command(() => MinusDay(), () => StartDate > MinStartDate);
            PlusDayCommand = new Command(() => PlusDay(), () => EndDate < MaxEndDate);
            // Every tab ends on currentBizDate; only the start anchor differs.
            TodayCommand = new Command(() => SelectDateRangeTab(currentBizDate, currentBizDate));
            YTDCommand = new Command(() => SelectDateRangeTab(yearDate, currentBizDate));
            MTDCommand = new Command(() => SelectDateRangeTab(monthDate, currentBizDate));
            WTDCommand = new Command(() => SelectDateRangeTab(weekDate, currentBizDate));
            Last30DaysCommand = new Command(() => SelectDateRangeTab(last30DaysDate, currentBizDate));
            Last60DaysCommand = new Command(() => SelectDateRangeTab(last60DaysDate, currentBizDate));
            Last12MonthsCommand = new Command(() => SelectDateRangeTab(last12MonthsDate, currentBizDate));

            // The gestures and views get this control as their binding context, so their bindings
            // resolve against its commands and properties instead of the context inherited from
            // the page.
            MinusGesture.BindingContext = this;
            PlusGesture.BindingContext = this;
            TodayGesture.BindingContext = this;
            YTDGesture.BindingContext = this;
            MTDGesture.BindingContext = this;
            WTDGesture.BindingContext = this;
            Last30DaysGesture.BindingContext = this;
            Last60DaysGesture.BindingContext = this;
            Last12MonthsGesture.BindingContext = this;
            RangeSelectionButton.BindingContext = this;
            Root.BindingContext = this;
            WeekStartDayView.BindingContext = this;
            StartDateView.BindingContext = this;
            EndDateView.BindingContext = this;

        }

        /// <summary>
        /// The parameter hides the field of the same name; callers pass that field.
        /// </summary>
        private void SetDateTabTimes(DateTime currentBizDate, DayOfWeek weekStartDay)
        {
            yearDate = new DateTime(currentBizDate.Year, 1, 1);
            monthDate = new DateTime(currentBizDate.Year, currentBizDate.Month, 1);

            // The week start comes from the StartOfWeek extension, given the configured first
            // weekday.
            weekDate = currentBizDate.StartOfWeek(weekStartDay);
            // Subtracting 29 days spans 30 calendar days including the business date.
            last30DaysDate = currentBizDate.AddDays(-29);
            // Subtracting 59 days spans 60 calendar days, counting the business date itself.
            last60DaysDate = currentBizDate.AddDays(-59);
            last12MonthsDate = currentBizDate.AddYears(-1);

            // The flags are re-checked at once, because a range set earlier may now match a new
            // anchor.
            UpdateDateTabs();
        }

        /// <summary>
        /// Each flag requires exact DateTime equality on both ends, so a StartDate carrying a time
        /// of day never matches. More than one flag can be true at once: when the business date is
        /// the first day of the year, a one-day range matches Today, YTD and MTD together.
        /// </summary>
        private void UpdateDateTabs()
        {
            TodaySelected = StartDate == currentBizDate && EndDate == currentBizDate;
            YTDSelected = StartDate == yearDate && EndDate == currentBizDate;
            MTDSelected = StartDate == monthDate && EndDate == currentBizDate;
            WTDSelected = StartDate == weekDate && EndDate == currentBizDate;
            Last30DaysSelected = StartDate == last30DaysDate && EndDate == currentBizDate;
            Last60DaysSelected = StartDate == last60DaysDate && EndDate == currentBizDate;
            Last12MonthsSelected = StartDate == last12MonthsDate && EndDate == currentBizDate;
        }

        /// <summary>
        /// Go runs the range command for the picked dates, as the tabs do.
        /// </summary>
        private void RangeSelectionButton_Clicked(object sender, EventArgs e)
        {
            RangeSelectionCommand?.Execute(null);
        }

        /// <summary>
        /// Flags are recomputed after both ends are set, so they reflect the final pair rather than
        /// the state after only one end changed. The range command then runs with a null parameter.
        /// </summary>
        private void SelectDateRangeTab(DateTime startDate, DateTime endDate)
        {
            SetDateRange(startDate, endDate);
            UpdateDateTabs();
            RangeSelectionCommand?.Execute(null);
        }

        private void SetDateRange(DateTime startDate, DateTime endDate)
        {
            // EndDate is set before StartDate, and each assignment runs its own change callback
            // and day-step CanExecute refresh.
            EndDate = endDate;
            StartDate = startDate;
        }
    }
}
