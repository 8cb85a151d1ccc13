/*
 * Holds per-store sales figures: each SalesObj has a BizDate string, a nested Store with weather
 * and group info, and numeric sales, labor, order, void, payment and timing values. Money values
 * mix decimal (NetSales, LaborAmt, PrevSales, Payouts) and double (Voids, Comps, GCAmt, Payments).
 * C# requires an explicit cast to add or compare the two types.
 */
using System.Collections.Generic;
using DataService;

namespace Enterprise.Models
{
    public class MobileSalesModel : IModel, BaseModel
    {
        public class Store
        {
            public int StoreID { get; set; }
            public int CorporateID { get; set; }
            public string StoreName { get; set; }
            public int Temp { get; set; }
            public string Weather { get; set; }
            public string IconUrl { get; set; }
            public string GroupName { get; set; }
            public int GroupID { get; set; }
            public int ParentGrpID { get; set; }
        }

        public class SalesObj
        {
            public string BizDate { get; set; }
            /// <summary>
            /// Sits alongside Store.StoreID as a separate field, and nothing in this class ties the
            /// two together.
            /// </summary>
            public int AboveStoreID { get; set; }
            public Store Store { get; set; }
            public decimal NetSales { get; set; }
            public decimal LaborAmt { get; set; }
            /// <summary>
            /// A double, while LaborAmt and NetSales are decimal, so a value computed from them
            /// needs a cast: (double)(250m / 1000m) gives 0.25.
            /// </summary>
            public double LaborPct { get; set; }
            public int OrdCnt { get; set; }
            public double Voids { get; set; }
            public int VoidCnt { get; set; }
            /// <summary>
            /// Text, while ElapsedTime and UpdatedTime are doubles, and no conversion between them
            /// happens here.
            /// </summary>
            public string LastUpdated { get; set; }
            public double ElapsedTime { get; set; }
            public double UpdatedTime { get; set; }
            public int GuestCnt { get; set; }
            public decimal LastYearSales { get; set; }
            public double OTD { get; set; }
            public double DeliveryTime { get; set; }
            public double MakeTime { get; set; }
            public double CheckAvg { get; set; }
            public double PPA { get; set; }
            public double DriveThru { get; set; }
            public int ClockedCnt { get; set; }
            public string FirstPunchIn { get; set; }
            public double Comps { get; set; }
            public int GCCnt { get; set; }
            public double GCAmt { get; set; }
            public double Payments { get; set; }
            public int NoSale { get; set; }
            public int RemItms { get; set; }
            public int CompsCnt { get; set; }
            public double ForecastedSales { get; set; }
            public int OpenOrders { get; set; }
            public int RemovedPayments { get; set; }
            public decimal RemovedAmt { get; set; }
            /// <summary>
            /// PrevSales and LastYearSales come with matching Pct fields held as decimal, unlike
            /// LaborPct, which is a double.
            /// </summary>
            public decimal PrevSales { get; set; }
            public decimal PrevSalesPct { get; set; }
            public decimal LastYearSalesPct { get; set; }
            public decimal RemvdItmAmt { get; set; }
            public int RemvdItmCnt { get; set; }
            public decimal Payouts { get; set; }
            public decimal OverShort { get; set; }
            public int MaxOrdCnt { get; set; }
            public int MinOrdCnt { get; set; }

        }

        public List<SalesObj> DataObj { get; set; }

        public bool Value { get; set; }
        public string Message { get; set; }
    }
}
