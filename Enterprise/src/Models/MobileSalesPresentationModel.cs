/*
 * Holds sales shaped for display. PresentationSalesObj mirrors MobileSalesModel.SalesObj with
 * money and percentage values as strings and counts kept as ints. SalesGroupObj gathers such rows
 * under a group name with its own string totals. DataObjList holds the flat rows, GroupsList the
 * grouped form and TotalSales a single text total.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Utilities;
using DataService;
namespace Enterprise.Models
{
    public class MobileSalesPresentationModel : IModel, BaseModel
    {
        /// <summary>
        /// ElapsedTime, UpdatedTime, OTD, DeliveryTime, MakeTime, DriveThru, FirstPunchIn,
        /// Payments, NoSale, RemItms and ForecastedSales from SalesObj have no counterpart here, so
        /// they cannot be carried into this row.
        /// </summary>
        public class PresentationSalesObj
        {
            public string BizDate { get; set; }
            public int AboveStoreID { get; set; }
            /// <summary>
            /// Reuses the data-side Store type unchanged, so the same instance can be shared with
            /// the source SalesObj.
            /// </summary>
            public MobileSalesModel.Store Store { get; set; }
            public string NetSales { get; set; }
            public string LaborAmt { get; set; }
            public string LaborPct { get; set; }
            public int OrdCnt { get; set; }
            public string Voids { get; set; }
            public int VoidCnt { get; set; }
            public string LastUpdated { get; set; }
            public int GuestCnt { get; set; }
            public string LastYearSales { get; set; }
            public string CheckAvg { get; set; }
            public string PPA { get; set; }
            public int ClockedCnt { get; set; }
            public string Comps { get; set; }
            public int CompsCnt { get; set; }
            public int GCCnt { get; set; }
            public string GCAmt { get; set; }
            public int OpenOrders { get; set; }
            public int RemovedPayments { get; set; }
            public string RemovedAmt { get; set; }

            public string PrevSales { get; set; }
            public string PrevSalesPct { get; set; }
            public string LastYearSalesPct { get; set; }
            public string RemvdItmAmt { get; set; }
            public int RemvdItmCnt { get; set; }
            public string Payouts { get; set; }
            public string OverShort { get; set; }
            public int MaxOrdCnt { get; set; }
            public int MinOrdCnt { get; set; }
        }

        /// <summary>
        /// The group totals are separate string fields set directly, not derived from
        /// GroupDataObjList, and unlike PresentationSalesObj this type has no GuestCnt, PPA,
        /// CompsCnt or LastUpdated.
        /// </summary>
        public class SalesGroupObj : NotifyPropertyChange
        {
            bool showGroupOptions;

            public List<PresentationSalesObj> GroupDataObjList { get; set; }
            public string GroupName { get; set; }
            /// <summary>
            /// Layout padding is stored per group as a Xamarin.Forms Thickness, so groups can be
            /// spaced differently.
            /// </summary>
            public Thickness GroupPadding { get; set; }
            public string NetSales { get; set; }
            public string LaborAmt { get; set; }
            public string LaborPct { get; set; }
            public int OrdCnt { get; set; }
            public string Voids { get; set; }
            public int VoidCnt { get; set; }
            public string LastYearSales { get; set; }
            public string CheckAvg { get; set; }
            public int ClockedCnt { get; set; }
            public string Comps { get; set; }
            public int GCCnt { get; set; }
            public string GCAmt { get; set; }
            public int OpenOrders { get; set; }
            public int RemovedPayments { get; set; }
            public string RemovedAmt { get; set; }
            public string PrevSales { get; set; }
            public string PrevSalesPct { get; set; }
            public string LastYearSalesPct { get; set; }
            public string RemvdItmAmt { get; set; }
            public int RemvdItmCnt { get; set; }
            public string Payouts { get; set; }
            public string OverShort { get; set; }
            public int MaxOrdCnt { get; set; }
            public int MinOrdCnt { get; set; }

            public bool ShowGroupOptions
            {
                get { return showGroupOptions; }
                set
                {
                    showGroupOptions = value;                    
                    // ShowGroupNetSales is computed from this flag with no backing field, so both
                    // names are raised; setting true makes ShowGroupNetSales false, and dropping
                    // the second call would leave views bound to it stale.
                    OnPropertyChanged("ShowGroupOptions");
                    OnPropertyChanged("ShowGroupNetSales");
                }

            }

            public bool ShowGroupNetSales { get { return !ShowGroupOptions;}}

        }

        public List<PresentationSalesObj> DataObjList { get; set; }

        public List<SalesGroupObj> GroupsList { get; set; }

        public string Message { get; set; }
        public bool Value { get; set; }

        /// <summary>
        /// A single text total kept alongside the lists; it is not computed from DataObjList here.
        /// </summary>
        public string TotalSales { get; set; }
    }
}
