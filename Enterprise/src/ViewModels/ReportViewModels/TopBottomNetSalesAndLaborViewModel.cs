/*
 * Holds the top or bottom net sales and labor store ranking. The constructor passes the request
 * for the given type and dates to the base. It keeps the type so that, when the data arrives, the
 * view can tell which kind of list it received. IsNetSalesList and the derived
 * IsLaborPercentageList are always opposite and are announced together. StoreList holds the rows.
 */
using System;
using System.Collections.Generic;
using Utilities;
using Xamarin.Forms;
using Enterprise.Models;
using MVVMHelper;

namespace Enterprise.ViewModels.ReportViewModels
{
    class TopBottomNetSalesAndLaborViewModel : CLEViewModel<TopBottomNetSalesAndLaborPresentationModel>
    {
        public TopBottomNetSalesAndLaborViewModel(int type, DateTime startDate, DateTime endDate) : base(App.Service.GetTopNetSalesLaborAsync(type, startDate, endDate))
        {
            this.type = type;
        }

        /// <summary>
        /// Read only in InitializeBindableProperties, to choose between the two list kinds.
        /// </summary>
        int type;

        /// <summary>
        /// Starts as an empty list, so bindings see a non-null collection before the data arrives.
        /// </summary>
        List<TopBottomNetSalesAndLaborPresentationModel.NetSalesLaborPresentationObj> storeList = new List<TopBottomNetSalesAndLaborPresentationModel.NetSalesLaborPresentationObj>();
        public List<TopBottomNetSalesAndLaborPresentationModel.NetSalesLaborPresentationObj> StoreList
        {
            get
            {
                return storeList;
            }
            set
            {
                storeList = value;
                OnPropertyChanged(nameof(StoreList));
            }
        }

        bool isNetSalesList;
        public bool IsNetSalesList
        {
            get
            {
                return isNetSalesList;
            }
            set
            {
                isNetSalesList = value;
                OnPropertyChanged(nameof(IsNetSalesList));
                // IsLaborPercentageList has no setter of its own. Raising its notification here is
                // the only way bound views learn that it changed.
                OnPropertyChanged(nameof(IsLaborPercentageList));
            }
        }

        public bool IsLaborPercentageList
        {
            get
            {
                return !IsNetSalesList;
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

        protected override void InitializeBindableProperties(TopBottomNetSalesAndLaborPresentationModel data)
        {
            StoreList = data.NetSalesLaborList;
            // Types 0 and 1 mark a net sales list. Any other value, such as 2, shows the labor
            // percentage layout.
            IsNetSalesList = type == 0 || type == 1;
        }
    }
}
