/*
 * Edits the order and on/off state of the KPI settings rows and the order-amount threshold for the
 * small-order KPI. The constructor builds the rows from App.SettingsConfigArray and reads the
 * threshold from the persistent cache. Up and Down swap a row with its neighbour while each
 * position keeps its Order value. SaveSettings checks the threshold and writes each row's state
 * and position to the application properties and the config array. It then saves the threshold,
 * renames the KPI label and alerts the user. Logout is passed to App.Logout with this navigation.
 */
using static Enterprise.App;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Utilities;
using Utilities.UIHelpers;
using Enterprise.Utils;
using Enterprise.Utils.ModelTransformers;
using MVVMHelper;
using Xamarin.Forms;


namespace Enterprise.ViewModels
{
    class SettingsViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// Chooses which neighbour Shift swaps with.
        /// </summary>
        private enum ShiftDirection
        {
            Up,
            Down
        }

        ObservableCollection<SettingsPresentationItem> settingsArray;
        /// <summary>
        /// Each read builds a new collection without rows whose HideRow is set. Changes made to the
        /// returned collection do not reach the backing field, and the indexes used in Shift refer
        /// to visible rows only.
        /// </summary>
        public ObservableCollection<SettingsPresentationItem> SettingsArray
        {
            get
            {
                if (settingsArray != null)
                {
                    return new ObservableCollection<SettingsPresentationItem>(settingsArray.Where(x => !x.HideRow));
                }
                return settingsArray;
            }
            set
            {
                settingsArray = value;
                OnPropertyChanged(nameof(SettingsArray));
            }
        }

        /// <summary>
        /// Replaced in the constructor by the cached threshold.
        /// </summary>
        string ordMaxAmt = "1";

        public string OrdMaxAmt
        {
            get => ordMaxAmt;

            set
            {
                ordMaxAmt = value;
                OnPropertyChanged(nameof(OrdMaxAmt));
            }
        }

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

        public ICommand SaveCommand { get; private set; }

        async Task SaveSettings()
        {
            // A threshold that is empty or not a number saves nothing.
            if (!decimal.TryParse(OrdMaxAmt, out _))
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Order amount must be a number", "OK");
                return;
            }
            // Walks the positions 0 up to the config count and looks up the row holding each
            // Order. A position with no visible row is skipped.
            for (int i = 0; i < App.SettingsConfigArray.Count(); i++)
            {
                SettingsPresentationItem item = SettingsArray.FirstOrDefault(x => x.Order == i);
                if (item != null)
                {
                    // Looks up the properties key that stores this row's position by matching the
                    // row's stored name against the order-to-name map. The small-order row is shown
                    // under its threshold but stored under its first name.
                    var name = item.IsOrdMaxAmt ? App.SettingsOrderAndName["OrdMaxAmtOrder"] : item.Name;
                    var sOrder = App.SettingsOrderAndName.FirstOrDefault(x => x.Value == name).Key;
                    // The row is written only when both its stored-name key and its order key
                    // already exist in the properties. Otherwise neither the properties nor
                    // App.SettingsConfigArray change for that row.
                    if (Application.Current.Properties.ContainsKey(name) && Application.Current.Properties.ContainsKey(sOrder))
                    {
                        Application.Current.Properties[name] = item.Enabled;
                        Application.Current.Properties[sOrder] = item.Order;
                        App.SettingsConfigArray[i] = item;
                    }
                }
            }
            // Parsing cannot fail here because the TryParse guard above has already passed.
            await CacheManager.Instance.AddPersistentEntry(CacheManager.Keys.OrdMaxAmt, decimal.Parse(OrdMaxAmt));
            await Application.Current.SavePropertiesAsync();
            // The threshold is formatted in the current culture's currency. For example, 15 under
            // en-US gives the label "Ords < $15.00".
            KPIHelper.ChangeKPIName(App.SettingsConfigArray, nameof(Constants.KPI.OrdMaxCnt), Constants.KPI.OrdMaxCnt, $"Ords < {string.Format("{0:C}", decimal.Parse(OrdMaxAmt))}");
            await Application.Current.MainPage.DisplayAlert("Saved", "Key performance indicator order has been saved", "OK");
        }

        public ICommand UpCommand { get; private set; }
        public ICommand DownCommand { get; private set; }
        public ICommand LogoutCommand { get; private set; }

        public SettingsViewModel(INavigation navigation) : base(navigation)
        {
            // Rows come from the config array through the transformer, so their order and enabled
            // state reflect what was last saved.
            SettingsArray = new ObservableCollection<SettingsPresentationItem>((new SettingsItemModelTransformer()).TransformList(App.SettingsConfigArray));
            OrdMaxAmt = CacheManager.Instance.GetPersistentEntry<decimal>(CacheManager.Keys.OrdMaxAmt).ToString();
        }

        protected override void InitializeCommands()
        {
            ButtonHelper buttonHelper = new ButtonHelper(() =>
            {
                ChangeCanExecuteCommands();
            });

            UpCommand = buttonHelper.CreateCommand<string>((x) => Shift(ShiftDirection.Up, x));
            DownCommand = buttonHelper.CreateCommand<string>((x) => Shift(ShiftDirection.Down, x));
            SaveCommand = buttonHelper.CreateAsyncCommand(() => SaveSettings());
            // Every command is built by the same helper, so its callback can refresh all four
            // commands. The cast in ChangeCanExecuteCommands requires each one to be a Command.
            LogoutCommand = buttonHelper.CreateAsyncCommand(() => App.Logout(navigation));
        }

        void ChangeCanExecuteCommands()
        {
            ((Command)UpCommand).ChangeCanExecute();
            ((Command)DownCommand).ChangeCanExecute();
            ((Command)SaveCommand).ChangeCanExecute();
            ((Command)LogoutCommand).ChangeCanExecute();
        }

        // Shifting functionality Start
        private void Shift(ShiftDirection direction, string name)
        {
            // Finds the first visible row with the given name. Moving the top row up or the bottom
            // row down hits break, so nothing is reassigned. An unknown name leaves the list
            // untouched.
            for (int i = 0; i < SettingsArray.Count; i++)
            {
                if (SettingsArray[i].Name == name)
                {
                    var arr = SettingsArray.ToArray();
                    if (direction == ShiftDirection.Up)
                    {
                        if (i - 1 < 0) break;
                        Swap(ref arr, i, i - 1);
                    }
                    else
                    {
                        if (i + 1 >= SettingsArray.Count) break;
                        Swap(ref arr, i, i + 1);
                    }
                    // Assigning a new collection through the setter raises the change
                    // notification, so the list redraws in its new order.
                    SettingsArray = new ObservableCollection<SettingsPresentationItem>(arr);
                    return;
                }
            }
        }

        /// <summary>
        /// Swaps the two items but leaves each slot's Order where it was, so Order keeps following
        /// position. For example, A (Order 0) at index 0 and B (Order 1) at index 1 become B with
        /// Order 0 and A with Order 1.
        /// </summary>
        void Swap(ref SettingsPresentationItem[] array, int firstIndex, int secondIndex)
        {
            var tempFirstOrder = array[firstIndex].Order;
            var tempSecondOrder = array[secondIndex].Order;
            var tempNameHolder = array[firstIndex];
            array[firstIndex] = array[secondIndex];
            array[secondIndex] = tempNameHolder;
            array[firstIndex].Order = tempFirstOrder;
            array[secondIndex].Order = tempSecondOrder;
        }
        // Shifting functionality End
    }
}
