/*
 * Holds the labor percentage breakdown report. The constructor starts the breakdown request and
 * passes it to the base. It keeps the net sales figure and reads the cached config flag that
 * decides whether labor amounts are shown. When the base hands over the data,
 * InitializeBindableProperties converts it into LaborDetails rows. The transformer is built with
 * the stored net sales, so each row can be related to that total. ShowAmount and
 * LaborAmountColumnWidth both follow the one config flag.
 */
using System;
using System.Collections.Generic;
using MVVMHelper;
using Utilities;
using Xamarin.Forms;
using Enterprise.Models;
using static Enterprise.Services.Service;
using Enterprise.Utils.ModelTransformers;

namespace Enterprise.ViewModels.ReportViewModels
{
    class LaborPercentageBreakdownViewModel : CLEViewModel<LaborBreakdownModel>
    {
        public LaborPercentageBreakdownViewModel(double netSales, DateTime startDate, DateTime endDate, List<IntegerTableTypes> storeNumbers) : base(App.Service.GetLaborBreakdownAsync(startDate, endDate, storeNumbers))
        {
            this.netSales = netSales;

            // The cached login config decides whether labor dollar amounts are visible. The column
            // width and ShowAmount are both derived from this single value, so they stay in
            // agreement.
            var laborShow = Convert.ToBoolean(CacheManager.Instance.GetEntry<LoginModel.ConfigObj>(CacheManager.Keys.Config).M_SHOW_LABOR);

            // A star width lets the amount column take its share of the grid. The value 0 converts
            // implicitly to a zero-width GridLength, which collapses the column.
            LaborAmountColumnWidth = laborShow ? new GridLength(1, GridUnitType.Star) : 0;

            ShowAmount = laborShow;
        }

        /// <summary>
        /// Set in the constructor and read only when the transformer is built. The hook that builds
        /// LaborDetails depends on this value already being stored.
        /// </summary>
        double netSales;

        List<LaborBreakdownPresentationModel.LaborDetail> laborDetails;
        public List<LaborBreakdownPresentationModel.LaborDetail> LaborDetails
        {
            get
            {
                return laborDetails;
            }
            set
            {
                laborDetails = value;
                OnPropertyChanged(nameof(LaborDetails));
            }
        }

        bool showAmount;
        public bool ShowAmount
        {
            get
            {
                return showAmount;
            }
            set
            {
                showAmount = value;
                OnPropertyChanged(nameof(ShowAmount));
            }
        }

        GridLength laborAmountColumnWidth;
        public GridLength LaborAmountColumnWidth
        {
            get
            {
                return laborAmountColumnWidth;
            }
            set
            {
                laborAmountColumnWidth = value;
                OnPropertyChanged(nameof(LaborAmountColumnWidth));
            }
        }

        /// <summary>
        /// Like the other report selections, the setter ignores its value, so this property always
        /// reads null.
        /// </summary>
        LaborBreakdownModel.LaborDetail selectedRow;
        public LaborBreakdownModel.LaborDetail SelectedRow
        {
            get { return selectedRow; }
            set
            {
                // Forces update on property since OnPropertyChanged only populates on value change
                selectedRow = null;
                OnPropertyChanged(nameof(SelectedRow));
            }
        }

        protected override void InitializeBindableProperties(LaborBreakdownModel data)
        {
            // Builds the detail rows from the base class's Data using the net sales kept by the
            // constructor, and keeps only the DataObj list. Assigning through the property raises
            // the change notification for the bound list.
            LaborDetails = (new LaborBreakdownModelTransformer(netSales)).Transform(Data).DataObj;
        }
    }
}
