/*
 * Builds the home screen's state from a login result. The constructor caches the stores and
 * config, applies config flags to the shared settings rows and the shared report table, and then
 * builds the list of home tiles with their enabled state. InitializeCommands creates one
 * navigation command per tile plus logout, all through a single ButtonHelper whose callback
 * re-queries CanExecute on every command. The Drive tile does not navigate directly: it first
 * filters the login's stores down to active ones holding the driver license, and shows an alert
 * when none qualify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Enterprise.Models;
using Enterprise.Utils;
using Enterprise.Views;
using MVVMHelper;
using Utilities;
using Utilities.Extensions;
using Utilities.UIHelpers;
using Xamarin.Forms;

namespace Enterprise.ViewModels
{
    class HomeViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// Login result that Name, the tile rules and every navigation target read; it is set once,
        /// in the constructor.
        /// </summary>
        public LoginModel Data { get; private set; }
        /// <summary>
        /// Joins the first and last name with one space, reading Data.CustomerObj on each get, so
        /// it throws if the login result has no customer object.
        /// </summary>
        public string Name => $"{Data.CustomerObj.FirstName} {Data.CustomerObj.LastName}";
        /// <summary>
        /// Recomputed on every read from the local clock in the current culture: abbreviated
        /// weekday and month, day without a leading zero, then the four-digit year.
        /// </summary>
        public string Date => $"{DateTime.Now.ToString("ddd MMM d, yyyy")}";

        public ICommand DashboardCommand { get; set; }
        public ICommand SettingsCommand { get; set; }
        public ICommand MessagesCommand { get; set; }
        public ICommand PayrollCommand { get; set; }
        public ICommand InventoryCommand { get; set; }
        public ICommand ReportsCommand { get; set; }
        public ICommand DriverTrackerCommand { get; set; }

        public ICommand LogoutCommand { get; private set; }

        /// <summary>
        /// Tiles shown on the home screen in this order; the constructor fills it once and it is
        /// not rebuilt later.
        /// </summary>
        public List<HomeButton> homeButtonList;

        /// <summary>
        /// Kept only to pass on to the inventory options page.
        /// </summary>
        string email;

        /// <summary>
        /// One home tile: its label, its image, the command it runs and whether the login config
        /// enables it.
        /// </summary>
        public class HomeButton
        {
            public string Name { get; set; }
            public ImageSource Source { get; set; }
            public ICommand Command { get; set; }
            public bool Enabled { get; set; }
        }

        public HomeViewModel(INavigation navigation, LoginModel data, string email) : base(navigation)
        {
            Data = data;
            this.email = email;

            // Stores and config are cached first, so later readers of these keys see this login's
            // values.
            CacheManager.Instance.AddEntry(CacheManager.Keys.Stores, data.Stores);
            CacheManager.Instance.AddEntry(CacheManager.Keys.Config, data.Config);

            // A stored maximum of 0 counts as unset and is replaced by 1. A value above 1 relabels
            // the OrdMaxCnt KPI using that value as currency in the current culture; for example,
            // 25 becomes "Ords < $25.00" in a US culture. Exactly 1 leaves the label unchanged.
            decimal maxOrders = CacheManager.Instance.GetPersistentEntry<decimal>(CacheManager.Keys.OrdMaxAmt);
            if (maxOrders == 0)
            {
                CacheManager.Instance.AddPersistentEntry(CacheManager.Keys.OrdMaxAmt, 1M);
            }
            else if (maxOrders > 1) {
                KPIHelper.ChangeKPIName(App.SettingsConfigArray, "OrdMaxCnt", Constants.KPI.OrdMaxCnt, $"Ords < {maxOrders.ToString("C", System.Globalization.CultureInfo.CurrentCulture)}");
            }

            // Each flag that is off both disables and hides the settings row of that name. The row
            // must exist, because FirstOrDefault yields null otherwise and the assignment throws.
            if (!Convert.ToBoolean(data.Config.M_SHOW_LABOR))
            {
                var labor = App.SettingsConfigArray.FirstOrDefault(x => x.Name == "Labor");
                labor.Enabled = false;
                labor.HideRow = true;
            }

            if (!Convert.ToBoolean(data.Config.M_SHOW_LABORPCT))
            {
                var laborpct = App.SettingsConfigArray.FirstOrDefault(x => x.Name == "Labor %");
                laborpct.Enabled = false;
                laborpct.HideRow = true;
            }

            if (!Convert.ToBoolean(data.Config.M_WEATHER_ICON))
            {
                var weather = App.SettingsConfigArray.FirstOrDefault(x => x.Name == "Weather");
                weather.Enabled = false;
                weather.HideRow = true;
            }

            // Runs after the Labor row is updated because the Labor Breakdown report copies that
            // row's Enabled value. It also runs before the tiles, because the Reports tile is
            // enabled only when at least one report entry is true.
            InitailizeReports(ref Constants.Reports, data.Config);

            // Each tile copies the command property's value as it is at this moment, so a command
            // assigned after this point does not reach its tile.
            homeButtonList = new List<HomeButton>
            {
                new HomeButton(){
                    // Dashboard, Payroll and Inventory follow their config flags, and Reports
                    // follows the report table. Drive, Messages and Settings are always enabled;
                    // Drive's license check happens only when its command runs.
                    Name = "Dashboard",
                    Source = "sales.png",
                    Command = DashboardCommand,
                    Enabled = (Convert.ToBoolean(data.Config.ALLOW_SUM_DATA) || Convert.ToBoolean(data.Config.ALLOW_SALES_GRID))
                },
                new HomeButton(){
                    Name = "Payroll",
                    Source = "payroll.png",
                    Command = PayrollCommand,
                    Enabled = (Convert.ToBoolean(data.Config.PAYROLL_DETAIL_REPORT) || Convert.ToBoolean(data.Config.PAYROLL_SUMMARY_REPORT))
                },
                new HomeButton(){
                    Name = "Inventory",
                    Source = "inventory.png",
                    Command = InventoryCommand,
                    Enabled = Convert.ToBoolean(data.Config.CAN_EDIT_INV)        
                },
                new HomeButton(){
                    Name = "Reports",
                    Source = "sales_reports.png",
                    Command = ReportsCommand,
                    Enabled = Constants.Reports.ContainsValue(true)
                },
                new HomeButton(){
                    Name = "Drive",
                    Source = "drivertracking.png",
                    Command = DriverTrackerCommand,
                    Enabled = true
                },
                new HomeButton(){
                    Name = "Messages",
                    Source = "messages.png",
                    Command = MessagesCommand,
                    Enabled = true
                },
                new HomeButton(){
                    Name = "Settings",
                    Source = "settings.png",
                    Command = SettingsCommand,
                    Enabled = true
                }
            };
        }

        protected override void InitializeCommands()
        {
            // Business date: before 7:00 local time the previous day is used, so at 6:59 the
            // dashboard opens yesterday and at 7:00 it opens today. It is computed once here and
            // captured by the dashboard lambda, so every later tap reuses it.
            DateTime date = DateTime.Now.Hour < 7 ? DateTime.Today.AddDays(-1) : DateTime.Today;

            // One helper is shared by every command below; its callback refreshes CanExecute on
            // all of them.
            var buttonHelper = new ButtonHelper(() =>
            {
                ChangeCanExecuteCommands();
            });

            DashboardCommand = buttonHelper.CreateAsyncCommand(() =>
            {
                return navigationHelper.NavigateTo(new DashboardPage(date));
            });

            MessagesCommand = buttonHelper.CreateAsyncCommand(() => 
            { 
                return navigationHelper.NavigateTo(new MessagesOptionsPage()); 
            });

            // The payroll, inventory and reports pages each receive the full store list from the
            // login.
            PayrollCommand = buttonHelper.CreateAsyncCommand(() =>
            {
                return navigationHelper.NavigateTo(new PayrollSummaryOptionsPage(Data.Stores));
            });

            InventoryCommand = buttonHelper.CreateAsyncCommand(() =>
            {
                return navigationHelper.NavigateTo(new InventoryOptionsPage(Data.Stores, email));
            });

            ReportsCommand = buttonHelper.CreateAsyncCommand(() =>
            {
                return navigationHelper.NavigateTo(new ReportsOptionsPage(Data.Stores));
            });

            SettingsCommand = buttonHelper.CreateAsyncCommand(() =>
            {
                return navigationHelper.NavigateTo(new SettingsPage());
            });

            DriverTrackerCommand = buttonHelper.CreateAsyncCommand(() =>
            {
                // Drive runs the license filter below instead of opening its page straight away.
                return CheckLicensesAndNavigateDriverTracking(Data.Stores);
            });

            LogoutCommand = buttonHelper.CreateAsyncCommand(() =>
            {
                return App.Logout(navigation);
            });
        }

        /// <summary>
        /// Each command is cast to the Xamarin.Forms Command type, so each one must be created as
        /// that type or a subclass, or the cast throws. LogoutCommand is included even though it
        /// has no tile.
        /// </summary>
        void ChangeCanExecuteCommands()
        {
            ((Command)DashboardCommand).ChangeCanExecute();
            ((Command)MessagesCommand).ChangeCanExecute();
            ((Command)PayrollCommand).ChangeCanExecute();
            ((Command)InventoryCommand).ChangeCanExecute();
            ((Command)ReportsCommand).ChangeCanExecute();
            ((Command)SettingsCommand).ChangeCanExecute();
            ((Command)DriverTrackerCommand).ChangeCanExecute();
            ((Command)LogoutCommand).ChangeCanExecute();
        }

        /// <summary>
        /// Collects the active stores that hold the driver license into presentation rows. It
        /// navigates to the tracker with those rows, or shows an error alert when the list is
        /// empty, which also happens when storeList is null.
        /// </summary>
        async Task CheckLicensesAndNavigateDriverTracking(List<LoginModel.StoreInfoModel> storeList)
        {
            var driverStoresList = new List<Models.DriverModels.DriversStoresPresentationModel>();

            if (storeList != null)
            {
                foreach (var store in storeList)
                {
                    // Status must equal the Active status value; a null store fails the
                    // null-conditional comparison and is skipped.
                    if (store?.Status == (int)Constants.StoreStatusTypes.Active && store != null)
                    {
                        // A store whose Licenses is null or empty is skipped.
                        if (store.Licenses?.Count > 0 && store.Licenses.Contains((int)Constants.LicenseTypes.Driver))
                        {
                            driverStoresList.Add(new Models.DriverModels.DriversStoresPresentationModel
                            {
                                StoreName = store.Name,
                                StoreNumber = store.ID
                            });
                        }
                    }
                }
            }

            if (driverStoresList?.Count > 0)
            {
                await navigationHelper.NavigateTo(new DriverTrackerPage(driverStoresList));
            }
            else
            {
                // The alert is shown on the application's current main page, not through
                // navigationHelper.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "You are not subscribed to Drive. Please contact Sales for more information.", "OK");
            }
        }

        /// <summary>
        /// Writes into the shared Constants.Reports table by reference, overwriting these nine keys
        /// and leaving any other keys as they were.
        /// </summary>
        void InitailizeReports(ref Dictionary<string, bool> reports, LoginModel.ConfigObj config)
        {
            // The daily performance flag alone enables four entries: by time, by order type, by
            // category and by day part. The by-time and by-category entries can also be enabled by
            // their own flags.
            reports["Sales By Time"] = Convert.ToBoolean(config.SALES_BY_TIME_REPORT) || Convert.ToBoolean(config.DAILY_PERFORMANCE_REPORT);
            reports["Sales By Order Type"] = Convert.ToBoolean(config.DAILY_PERFORMANCE_REPORT);
            reports["Sales By Category"] = Convert.ToBoolean(config.SALES_BY_CATEGORY) || Convert.ToBoolean(config.DAILY_PERFORMANCE_REPORT);
            reports["Sales By Day Part"] = Convert.ToBoolean(config.DAILY_PERFORMANCE_REPORT);
            // Copies the Labor settings row's Enabled value, which the constructor sets false when
            // M_SHOW_LABOR is off; otherwise the row keeps whatever value it had.
            reports["Labor Breakdown"] = App.SettingsConfigArray.FirstOrDefault(x => x.Name == "Labor").Enabled;
            // One top-stores flag enables both the net sales and the labor % top-20 entries, and
            // the bottom-stores flag does the same for the bottom-20 entries.
            reports["Top 20 Stores By Net Sales"] = Convert.ToBoolean(config.TOP_STORES_REPORT);
            reports["Bottom 20 Stores By Net Sales"] = Convert.ToBoolean(config.BOTTOM_STORES_REPORT);
            reports["Top 20 Stores By Labor %"] = Convert.ToBoolean(config.TOP_STORES_REPORT);
            reports["Bottom 20 Stores By Labor %"] = Convert.ToBoolean(config.BOTTOM_STORES_REPORT);
        }
    }
}
