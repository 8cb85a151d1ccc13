/*
 * Lets the user toggle stores in or out of a multi-store selection and hands the result back to
 * the report options screen. Tapping a store runs SelectStoreCommand, which flips that store's
 * ShowSelected flag and adds or removes its number from the working list. Save then writes the
 * list into NewReportsOptionsViewModel's static selectedStoreNumbers and pops this page. The Store
 * objects are the caller's own, so their ShowSelected flags stay set after the page closes.
 */
using Enterprise.Views;
using MVVMHelper;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Utilities;
using Utilities.UIHelpers;
using Xamarin.Forms;

namespace Enterprise.ViewModels
{
    class MultiStoreSelectionViewModel : BaseNavigationViewModel
    {

        private List<NewReportsOptionsViewModel.Store> stores = new List<NewReportsOptionsViewModel.Store>();
        public NewReportsOptionsViewModel.Store selectedStore;
        private List<string> selectedStoreNames;
        /// <summary>
        /// Starts empty for the first constructor. The second constructor replaces it with the
        /// caller's list by reference, so each toggle changes that list directly, before Save runs.
        /// </summary>
        private List<int> selectedStoreNumbers = new List<int>();

        public MultiStoreSelectionViewModel(INavigation navigation, List<NewReportsOptionsViewModel.Store> stores) : base(navigation)
        {
            Stores = stores;
        }
        public MultiStoreSelectionViewModel(INavigation navigation, List<NewReportsOptionsViewModel.Store> stores, List<int> selectedStoreNumbers) : base(navigation)
        {
            Stores = stores;
            this.selectedStoreNumbers = selectedStoreNumbers;
        }

        protected override void InitializeCommands()
        {
            ButtonHelper buttonHelper = new ButtonHelper(() => ChangeCanExecuteCommands());

            SelectStoreCommand = new Command(() => SelectStore());

            SaveCommand = buttonHelper.CreateAsyncCommand(() => Save());
        }
        /// <summary>
        /// Handed to ButtonHelper as its refresh callback. The cast needs SaveCommand to be a
        /// Command instance.
        /// </summary>
        private void ChangeCanExecuteCommands()
        {
            ((Command)SaveCommand).ChangeCanExecute();
        }

        public List<NewReportsOptionsViewModel.Store> Stores
        {
            get
            {
                return stores;
            }
            set
            {
                stores = value;
                OnPropertyChanged("Stores");
            }
        }

        public NewReportsOptionsViewModel.Store SelectedStore
        {
            get { return selectedStore; }
            set
            {
                selectedStore = value;
                OnPropertyChanged("SelectedStore");
            }
        }

        public List<string> SelectedStoreNames
        {
            get { return selectedStoreNames;  }
            set
            {
                selectedStoreNames = value;
                OnPropertyChanged("SelectedStoreNames");
            }
        }

        public ICommand SelectStoreCommand { get; private set; }
        private void SelectStore()
        {
            if (SelectedStore == null) return;
            // The store's current flag decides the direction: a selected store's number is removed
            // (List.Remove drops only the first match) and an unselected store's number is added.
            // The flag is then flipped to match.
            if (SelectedStore.ShowSelected)
            {
                selectedStoreNumbers.Remove(SelectedStore.StoreNumber);
            }
            else
            {
                selectedStoreNumbers.Add(SelectedStore.StoreNumber);
            }
            SelectedStore.ShowSelected = !SelectedStore.ShowSelected;
            // Reset to null after each toggle so the next tap starts from no selection.
            SelectedStore = null;
        }

        public ICommand SaveCommand { get; private set; }
        private async Task Save()
        {
            NewReportsOptionsViewModel.selectedStoreNumbers = selectedStoreNumbers;
            await navigation.PopAsync();
        }
    }
}
