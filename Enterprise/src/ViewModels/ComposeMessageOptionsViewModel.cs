using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using static Enterprise.Services.Service;
using Enterprise.Views;
using MVVMHelper;
using Utilities;
using Utilities.UIHelpers;
using Xamarin.Forms;

namespace Enterprise.ViewModels
{
    /// <summary>
    /// Collects the target stores and the recipient type before composing. Compose can run only
    /// when at least one store and one type are chosen.
    /// </summary>
    internal class ComposeMessageOptionsViewModel : MVVMHelper.BaseNavigationViewModel
    {
        public ComposeMessageOptionsViewModel.Store selectedStore;
        private bool laborIsSelected;
        private bool employeeIsSelected;

        //-----private members-----
        private List<int> selectedStoreNumbers = new List<int>();
        private List<ComposeMessageOptionsViewModel.Store> stores = new List<ComposeMessageOptionsViewModel.Store>();

        //-----constructor-----
        public ComposeMessageOptionsViewModel(INavigation navigation)
          : base(navigation)
        {

            //Set up the view for send to section with the stores cached at login
            List<Enterprise.Models.LoginModel.StoreInfoModel> entry = CacheManager.Instance.GetEntry<List<Enterprise.Models.LoginModel.StoreInfoModel>>(CacheManager.Keys.Stores);
            // A null cache entry makes this loop throw, so the login stores must be cached before
            // this view model is built.
            foreach (Enterprise.Models.LoginModel.StoreInfoModel storeInfo in entry)
            {
                ComposeMessageOptionsViewModel.Store store = new ComposeMessageOptionsViewModel.Store();
                store.StoreNumber = storeInfo.ID;
                store.StoreName = storeInfo.Name;
                // Every store starts unselected, which matches the empty selectedStoreNumbers
                // list. The two must stay in step for the toggling in SelectStore to work.
                store.ShowSelected = false;
                this.Stores.Add(store);
            }
        }
        //-----helper methods-----

        protected override void InitializeCommands()
        {
            //Setup the compose button helper so that it refreshes the commands' executable state. 
            ButtonHelper buttonHelper = new ButtonHelper(() =>
            {
                // Re-evaluates whether Compose can run, using the same rule: at least one store
                // and a type picked.
                this.ChangeCanExecuteCommands();
            });

            //De/Select a store for the send to category
            this.SelectStoreCommand = new Command(() => this.SelectStore());

            //Set up function for Labor command so that labor is selected, and the compose button becomes available if a store is selected as well
            this.LaborCommand = new Command(() => this.SetSendToButton(true));

            //Set up function for Employee command so that employee is selected, and the compose button becomes available if a store is selected as well
            this.EmployeeCommand = new Command(() => this.SetSendToButton(false));

            //Goes to the Compose Message Page and sends all the stores that have been selected
            this.ComposeCommand = buttonHelper.CreateAsyncCommand(() => this.navigationHelper.NavigateTo(new ComposeMessagePage(this.LaborIsSelected ? 1 : 0, this.CreateIntegerTableTypes(this.selectedStoreNumbers))), () => this.selectedStoreNumbers.Count > 0 && (LaborIsSelected || EmployeeIsSelected));
        }

        /// <summary>
        /// Call this whenever selectedStoreNumbers, LaborIsSelected or EmployeeIsSelected changes,
        /// otherwise the Compose button keeps a stale enabled state.
        /// </summary>
        private void ChangeCanExecuteCommands()
        {
            ((Command)this.ComposeCommand).ChangeCanExecute();
        }

        //-----public properties-----
        public List<Store> Stores
        {
            get
            {
                return this.stores;
            }
            set
            {
                // Replacing the list raises a change notification, but adding to the existing list
                // does not. The constructor fills it before any binding reads it.
                this.stores = value;
                this.OnPropertyChanged("Stores");
            }
        }

        public ComposeMessageOptionsViewModel.Store SelectedStore
        {
            get
            {
                return this.selectedStore;
            }
            set
            {
                this.selectedStore = value;
                this.OnPropertyChanged("SelectedStore");
            }
        }

        public bool LaborIsSelected
        {
            get
            {
                return this.laborIsSelected;
            }
            set
            {
                this.laborIsSelected = value;
                this.OnPropertyChanged("LaborIsSelected");
            }
        }

        public bool EmployeeIsSelected
        {
            get
            {
                return this.employeeIsSelected;
            }
            set
            {
                this.employeeIsSelected = value;
                this.OnPropertyChanged("EmployeeIsSelected");
            }
        }

        //-----public commands-----
        public ICommand SelectStoreCommand { get; private set; }

        private void SelectStore()
        {
            //If a Store wasn't selected, don't do anything. 
            if (this.SelectedStore == null)
                return;

            //If the store is already selected, de-select it
            if (this.SelectedStore.ShowSelected)
            {
                // The list never holds a duplicate, since a number is only added while its store
                // is unselected. Remove therefore takes out the only copy.
                this.selectedStoreNumbers.Remove(this.SelectedStore.StoreNumber);
            }
            //If the store is not selected, select it
            else
            {
                // Store numbers are kept in tap order, and that order is passed on to the compose
                // page.
                this.selectedStoreNumbers.Add(this.SelectedStore.StoreNumber);
            }
            ((Command)this.ComposeCommand).ChangeCanExecute();
            // Flip the flag only after the list is updated, because the add-or-remove branch above
            // reads the old value of ShowSelected.
            this.SelectedStore.ShowSelected = !this.SelectedStore.ShowSelected; //switches the value to the opposite.
            // Clearing the selection lets the same row be tapped again to toggle it back. It also
            // means SelectStore returns early when it runs again with no new pick.
            this.SelectedStore = null;
        }

        /// <summary>
        /// Command to set the bool for LaborIsSelected to true
        /// </summary>
        public ICommand LaborCommand { get; private set; }

        /// <summary>
        /// Command to set the bool for EmployeeIsSelected to true
        /// </summary>
        public ICommand EmployeeCommand { get; private set; }

        /// <summary>
        /// Command to open the compose message page with the selected stores and message type
        /// </summary>
        public ICommand ComposeCommand { get; private set; }

        //-----private helper methods-----

        private void SetSendToButton(bool laborSelected)
        {
            // Labour and employee are mutually exclusive, so exactly one is true after either
            // command runs. The compose page receives 1 for labour and 0 for employee.
            this.LaborIsSelected = laborSelected;
            this.EmployeeIsSelected = !laborSelected;
            ((Command)this.ComposeCommand).ChangeCanExecute();
        }

        /// <summary>
        /// Wraps each store number in its own IntegerTableTypes with the same ID, keeping the
        /// order. For example, [12, 7] gives two entries with IDs 12 and 7. An empty input gives an
        /// empty list.
        /// </summary>
        private List<IntegerTableTypes> CreateIntegerTableTypes(List<int> storeNumbers)
        {
            List<IntegerTableTypes> integerTableTypesList = new List<IntegerTableTypes>();
            foreach (int storeNumber in storeNumbers)
            {
                IntegerTableTypes integerTableTypes = new IntegerTableTypes();
                integerTableTypes.ID = storeNumber;
                integerTableTypesList.Add(integerTableTypes);
            }
            return integerTableTypesList;
        }

        public class Store : NotifyPropertyChange
        {
            private bool showSelected;

            public int StoreNumber { get; set; }

            public string StoreName { get; set; }

            public bool ShowSelected
            {
                get
                {
                    return this.showSelected;
                }
                set
                {
                    this.showSelected = value;
                    this.OnPropertyChanged("ShowSelected");
                    // ShowNotSelected is derived from showSelected and has no setter, so it must
                    // be announced here or bindings to it would go stale.
                    this.OnPropertyChanged("ShowNotSelected");
                }
            }

            public bool ShowNotSelected
            {
                get
                {
                    return !this.ShowSelected;
                }
            }
        }
    }
}
