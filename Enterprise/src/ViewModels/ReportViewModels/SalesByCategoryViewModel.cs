/*
 * Holds the sales-by-category report. The constructor passes the service request to the base. When
 * the data arrives, the only derived state is whether any category rows exist. SelectedRow always
 * resets to null.
 */
using System;
using System.Collections.Generic;
using Utilities;
using Xamarin.Forms;
using Enterprise.Models;
using MVVMHelper;
using static Enterprise.Services.Service;

namespace Enterprise.ViewModels.ReportViewModels
{
    class SalesByCategoryViewModel : CLEViewModel<SalesByCategoryPresentationModel>
    {
        public SalesByCategoryViewModel(DateTime startDate, DateTime endDate, List<IntegerTableTypes> storeNumbers) : base(App.Service.GetSalesByCategoryAsync(startDate, endDate, storeNumbers))
        {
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

        protected override void InitializeBindableProperties(SalesByCategoryPresentationModel data)
        {
            // A null list and an empty list both count as no data. For example, a Count of 0 sets
            // DataIsAvailable to false.
            DataIsAvailable = !(data.CategoriesList == null || data.CategoriesList.Count == 0);
        }
    }
}
