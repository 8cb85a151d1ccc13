/*
 * Loads one store's inventory for a count type and date, groups the items by location, and
 * collects the typed counts to save them back. The constructor hands the base class the fetch task
 * and keeps the store, count type, date and email, which every saved record is stamped with.
 * InitializeBindableProperties fills locationDictionary, whose collections back the location
 * picker and the list on screen. SaveInventory reads the "All" collection, turns every entered
 * count into a record through GetInventoryCountTypeList, and sends the records only when no entry
 * is blank.
 */
using Enterprise.Models;
using static Enterprise.Services.Service;
using MVVMHelper;
using System;
using System.Linq;
using Utilities;
using Utilities.Extensions;
using Utilities.UIHelpers;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using Utilities.Validation;
using Xamarin.Forms;
using System.Threading.Tasks;
using Enterprise.Utils.DependencyServices;
using Enterprise.Views;

namespace Enterprise.ViewModels
{
    class InventoryViewModel : CLENavigationViewModel<InventoryModel>
    {
        private int storeId;
        private int countTypeKey;
        private string formattedDate;
        private string email;
        /// <summary>
        /// Maps a location name to the items shown for it. The "All" key holds every item, and each
        /// location's collection is built from the same elements as "All".
        /// </summary>
        private Dictionary<string, ObservableCollection<InventoryPresentationModel.InventoryObj>> locationDictionary = new Dictionary<string, ObservableCollection<InventoryPresentationModel.InventoryObj>>();
        /// <summary>
        /// formattedDate is parsed here for the request and kept as text for the saved records, so
        /// it must be a string DateTime.Parse accepts. An unparsable one throws before the view
        /// model exists.
        /// </summary>
        public InventoryViewModel(INavigation navigation, int storeId, int countTypeKey, string formattedDate, string email) : base(navigation, (App.Service.GetInventoryItemsAsync(storeId, countTypeKey, DateTime.Parse(formattedDate))))
        {
            this.storeId = storeId;
            this.countTypeKey = countTypeKey;
            this.formattedDate = formattedDate;
            this.email = email;
        }

        protected override void InitializeBindableProperties(InventoryModel data)
        {
            // A null or empty item list leaves locationDictionary empty and SaveEnabled false, so
            // no save can start.
            if (data.DataObj != null && data.DataObj.Count > 0)
            {
                DataIsAvailable = true;
                var info = CacheManager.Instance.GetEntry<List<LoginModel.StoreInfoModel>>(CacheManager.Keys.Stores).SingleOrDefault(x => x.ID == storeId);

                var presentation = new InventoryPresentationModel(data);
                // Null location names are folded into the empty key, so all unlocated items form
                // one group.
                var grouping = presentation.InventoryList.GroupBy(x => x.LocName ?? string.Empty);
                // "All" with every item comes first only when at least one item has a real
                // location. For example, items at "Back" and "Front" plus two with none give the
                // keys All (all four items), Back and Front. If no item has a location, the single
                // empty-key group becomes "All" below. Either way, "All" exists once items are
                // present.
                if (grouping.Any(x => x.Key != string.Empty && x.Key != null))
                {
                    locationDictionary.Add("All", new ObservableCollection<InventoryPresentationModel.InventoryObj>(presentation.InventoryList));
                }
                // Items with a null or empty location map to "All". If "All" was already added
                // above, it holds them already, so their group is left out.
                locationDictionary.AddRange(grouping.Where(x => x.Key != string.Empty || !locationDictionary.ContainsKey("All")).ToDictionary(x => string.IsNullOrEmpty(x.Key) ? "All" : x.Key, x => new ObservableCollection<InventoryPresentationModel.InventoryObj>(x)));
                Locations = locationDictionary.Keys.ToList();
                // The first key picks the initial location and list.
                SelectedLocation = Locations[0];
                InventoryList = locationDictionary[SelectedLocation];
                // The save command's can-execute reads SaveEnabled, so it is re-queried right
                // after the flag is set.
                SaveEnabled = presentation.CanEdit;
                ChangeCanExecuteCommands();
            }
            else
            {
                DataIsAvailable = false;
            }
        }

        protected override void InitializeCommands()
        {
            // Every command created here shares this helper, which is handed
            // ChangeCanExecuteCommands as its callback.
            ButtonHelper buttonHelper = new ButtonHelper(() =>
            {
                ChangeCanExecuteCommands();
            });

            // Reads SelectedLocation when the command runs, so the picker binding must have
            // written the new value before the command executes.
            LocationCommand = new Command(() =>
            {
                ChangeLocation(SelectedLocation);
            });

            SaveInventoryCommand = buttonHelper.CreateAsyncCommand(
                () => SaveInventory(),
                () => SaveEnabled
            );

            LogoutCommand = buttonHelper.CreateAsyncCommand(
                () => App.Logout(navigation)
            );
        }

        /// <summary>
        /// Makes the bound buttons re-query their can-execute. Only the save command has a
        /// condition here.
        /// </summary>
        private void ChangeCanExecuteCommands()
        {
            ((Command)SaveInventoryCommand).ChangeCanExecute();
            ((Command)LogoutCommand).ChangeCanExecute();
        }

        #region BindableMethods

        #region BindableProperties

        public ObservableCollection<InventoryPresentationModel.InventoryObj> InventoryList
        {
            get => inventoryList;
            set
            {
                inventoryList = value;
                OnPropertyChanged(nameof(InventoryList));
            }
        }
        public List<string> Locations
        {
            get => locations;
            set
            {
                locations = value;
                OnPropertyChanged(nameof(Locations));
            }
        }
        public string SelectedLocation
        {
            get => selectedLocation;
            set
            {
                selectedLocation = value;
                OnPropertyChanged(nameof(SelectedLocation));
            }
        }
        /// <summary>
        /// Also raises SaveNotEnabled, because that property is computed from this one.
        /// </summary>
        public bool SaveEnabled
        {
            get => saveEnabled;
            set
            {
                saveEnabled = value;
                OnPropertyChanged(nameof(SaveEnabled));
                OnPropertyChanged(nameof(SaveNotEnabled));
            }
        }
        public bool SaveNotEnabled => !SaveEnabled;
        public bool SaveIsLoading
        {
            get => saveIsLoading;
            set
            {
                saveIsLoading = value;
                OnPropertyChanged(nameof(SaveIsLoading));
                OnPropertyChanged(nameof(SaveIsNotLoading));
            }
        }
        public bool SaveIsNotLoading => !SaveIsLoading;
        /// <summary>
        /// Any assigned value is dropped: the setter stores null and notifies, so a bound list
        /// reads back no selection.
        /// </summary>
        public Object SelectedRow { get => selectedRow; set { selectedRow = null; OnPropertyChanged(nameof(SelectedRow)); } }
        #endregion

        #region BindableCommands

        public ICommand LocationCommand { get; set; }
        private void ChangeLocation(string selectedLocation)
        {
            // Throws KeyNotFoundException when the name is not a key. Locations is built from the
            // same keys.
            InventoryList = locationDictionary[selectedLocation];
        }

        public ICommand SaveInventoryCommand { get; private set; }
        private async Task SaveInventory()
        {
            // SaveIsLoading is cleared again on both exits below, the early error return and the
            // end of the method.
            SaveIsLoading = true;
            List<InventoryCountType> inventoryCountTypeList = new List<InventoryCountType>();
            try
            {
                // Blank counts are skipped here so int.Parse only sees entered text. "12" becomes
                // 12, while "abc", "1.5" or a value past the int range throws and lands in the
                // catch.
                inventoryCountTypeList = GetInventoryCountTypeList((locationDictionary.ContainsKey("All") ? locationDictionary["All"] : InventoryList).Where(x => !string.IsNullOrWhiteSpace(x.DisplayCount)).ToList());
            }
            catch (Exception e)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "One or more count inputs were invalid.", "OK");
                SaveIsLoading = false;
                return;
            }
            // The completeness check looks at the same list the counts are taken from.
            if (!(locationDictionary.ContainsKey("All") ? locationDictionary["All"] : InventoryList).Any(x => (string.IsNullOrWhiteSpace(x.DisplayCount))))
            {
                // Every entry is filled at this point, so the list is not empty. Its first record
                // carries formattedDate, whose weekday decides the weekend flag sent with the
                // save.
                SyncRecordsModel syncRecordsModel = await App.Service.SaveInventoryItemsAsync(inventoryCountTypeList, (DateTime.Parse(inventoryCountTypeList[0].InvCntDate)).IsWeekend());
                // Value reports success. On failure, the service's Message is shown as it is.
                if (syncRecordsModel.Value)
                {
                    await Application.Current.MainPage.DisplayAlert("Saved", "Inventory counts have been saved", "OK");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", syncRecordsModel.Message, "OK");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Must fill all inventory entries", "OK");
            }

            SaveIsLoading = false;
        }

        public ICommand LogoutCommand { get; private set; }
        #endregion
        #endregion

        #region BindableHelperMethods
        /// <summary>
        /// Builds one record per item. The item supplies its EntID, parsed count and item key, and
        /// the rest comes from the constructor's values. Throws on any count int.Parse rejects,
        /// which SaveInventory catches.
        /// </summary>
        private List<InventoryCountType> GetInventoryCountTypeList(List<InventoryPresentationModel.InventoryObj> inventoryList)
        {
            List<InventoryCountType> inventoryCountTypeList = new List<InventoryCountType>();
            foreach (InventoryPresentationModel.InventoryObj i in inventoryList)
            {
                var s = new InventoryCountType();
                s.AboveStoreID = storeId;
                s.EntID = i.EntID;
                s.InvCnt = int.Parse(i.DisplayCount);
                s.InvCntBy = email;
                s.InvCntDate = formattedDate;
                s.InvCntType = countTypeKey;
                s.InvItmKey = i.InventItmKey;
                inventoryCountTypeList.Add(s);
            }
            return inventoryCountTypeList;
        }
        #endregion

        #region BindableFields
        private ObservableCollection<InventoryPresentationModel.InventoryObj> inventoryList;
        private List<string> locations;
        private string selectedLocation;
        private bool saveEnabled;
        private bool saveIsLoading;
        public object selectedRow;
        #endregion
    }
}
