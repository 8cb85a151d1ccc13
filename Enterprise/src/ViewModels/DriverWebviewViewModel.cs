/*
 * Builds the address of a web map page for either one driver or all orders of one store, and holds
 * the bindable state of the page that shows it. The constructor picks the mode from the driver
 * name, sets the title and the driver flag, and then appends the query string for that mode to the
 * base address. Nothing is loaded from a service, so the data hook is left empty. The back command
 * runs the caller's callback before it closes the modal page, and the loading-finished command
 * hides the loading state.
 */
using MVVMHelper;
using System;
using System.Windows.Input;
using Utilities.UIHelpers;
using Utilities.Extensions;
using Xamarin.Forms;

namespace Enterprise.ViewModels
{
    /// <summary>
    /// This will be the ViewModel for the Driver Webview.
    /// </summary>
    public class DriverWebviewViewModel : CLENavigationViewModel<DriverWebviewViewModel>
    {
        int DriverKey;
        int StoreNumber;
        System.Action callbackAction;

        public DriverWebviewViewModel(INavigation navigation, int driverKey, int storeNum, string driverName, System.Action callback) : base(navigation)
        {
            // Only the exact empty string selects the store-wide map; a null name is not equal to
            // "", so it selects driver mode with a null title, and TitleTextExists is then false.
            if (driverName != "")
            {
                TitleText = driverName;
                IsDriver = true;
            }
            else
            {
                IsDriver = false;
            }
            DriverKey = driverKey;
            StoreNumber = storeNum;
            string domainNotCustom = "drivemap.example";
            Source_URL =  "http://" + domainNotCustom + "/GMap/MOB_GET_DriveMapView?";
            // IsDriver was set just above from the name, so it picks the query here; for example,
            // key 12 and store 5 give "DriverEmpID=12&GarsafenID=5&RequestType=0".
            if (IsDriver)
            {
                Source_URL += "DriverEmpID=" + DriverKey.ToString() + "&GarsafenID=" + StoreNumber.ToString() + "&RequestType=0";
            }
            else
            {
                // In store mode, with store 5 the query is "GarsafenID=5&RequestType=1", and the
                // driver key is not sent.
                Source_URL += "GarsafenID=" + StoreNumber.ToString() + "&RequestType=1";
            }
            // Kept for Back, which runs it before the modal page is popped.
            callbackAction = callback;
        }

        ///<summary>
        ///Inherited method from ClENavagationViewModel
        ///Method that takes in the response from a service call and sets bindable properties to the returned information
        ///</summary>
        ///<param name="data">Incoming data to be placed into bindable properties</param>
        protected override void InitializeBindableProperties(DriverWebviewViewModel data)
        {
        }
        
        ///<summary>
        ///Method that sets up the bindable commands
        ///</summary>
        protected override void InitializeCommands()
        {
            // The helper is given a callback that refreshes CanExecute on both commands.
            var buttonHelper = new ButtonHelper(() => { ChangeCanExecuteCommands(); });
            BackCommand = buttonHelper.CreateAsyncCommand(() => { return Back(); });
            // LoadingFinishedCommand is a plain Command that does not go through the helper, so it
            // takes no part in the helper's async handling.
            LoadingFinishedCommand = new Command(() => { LoadingFinished(); });
        }

        private void ChangeCanExecuteCommands()
        {
            ((Command)BackCommand).ChangeCanExecute();
            ((Command)LoadingFinishedCommand).ChangeCanExecute();
        }

        /// <summary>
        /// The default of true never shows, because the constructor sets the flag in both branches.
        /// </summary>
        bool isDriver = true;
        public bool IsDriver
        {
            get { return isDriver; }
            set
            {
                SetAndNotify(ref isDriver, value);
                OnPropertyChanged(nameof(IsNotDriver));
            }
        }

        public bool IsNotDriver => !IsDriver;

        string source_URL;
        public string Source_URL
        {
            get { return source_URL; }
            set { SetAndNotify(ref source_URL, value); }
        }

        string titleText;
        public string TitleText
        {
            get { return titleText; }
            set
            {
                SetAndNotify(ref titleText, value);
                OnPropertyChanged(nameof(TitleTextExists));
            } 
        }

        /// <summary>
        /// Reads true only when TitleText is neither null nor empty, and it is re-notified from the
        /// TitleText setter.
        /// </summary>
        public bool TitleTextExists => !TitleText.IsNullOrEmpty();

        int lateCount;
        public int LateCount
        {
            get { return lateCount; }
            set { SetAndNotify(ref lateCount, value); }
        }

        int deliveredCount;
        public int DeliveredCount
        {
            get { return deliveredCount; }
            set { SetAndNotify(ref deliveredCount, value); }
        }

        int totalOrderCount;
        public int TotalOrderCount
        {
            get { return totalOrderCount; }
            set { SetAndNotify(ref totalOrderCount, value); }
        }

        int totalOnRoadTime;
        public int TotalOnRoadTime
        {
            get { return totalOnRoadTime; }
            set { SetAndNotify(ref totalOnRoadTime, value); }
        }

        /// <summary>
        /// Starts false, so IsLoadingWebview is true until LoadingFinishedCommand runs, and nothing
        /// here sets it back.
        /// </summary>
        bool isDoneLoadingWebview = false;
        public bool IsDoneLoadingWebview
        {
            get { return isDoneLoadingWebview; }
            set
            {
                SetAndNotify(ref isDoneLoadingWebview, value);
                OnPropertyChanged(nameof(IsLoadingWebview));
            }
        }

        public bool IsLoadingWebview => !IsDoneLoadingWebview;

        System.Action loadingFinishedAction;
        public System.Action LoadingFinishedAction
        {
            get { return loadingFinishedAction; }
            set { SetAndNotify(ref loadingFinishedAction, value); }
        }

        ///<summary>
        ///Tapped event that exits the WebView, returns to the Driver Tracker screen.
        ///</summary>
        public ICommand BackCommand { get; set; }

        async System.Threading.Tasks.Task Back()
        {
            // The callback runs before PopModalAsync is awaited, so the caller's work starts while
            // this page is still on the modal stack.
            callbackAction?.Invoke();
            await navigation.PopModalAsync();
        }

        public ICommand LoadingFinishedCommand { get; set; }
        void LoadingFinished()
        {
            IsDoneLoadingWebview = true;
        }
    }
}
