using System.Collections.Generic;

namespace Enterprise.Utils
{
    public static class Constants
    {
        /// <summary>
        /// Display names of KPIs whose name can change. KPIHelper.ChangeKPIName sets these fields
        /// by name, so they are not constants.
        /// </summary>
        public static class KPI
        {
            /// <summary>
            /// The count of orders below the small-order threshold; renamed to show the threshold,
            /// e.g. "Ords < $25.00".
            /// </summary>
            public static string OrdMaxCnt = "Ords < Max";
        }

        /// <summary>
        /// Report name to whether this account may run it; filled at login.
        /// </summary>
        public static Dictionary<string, bool> Reports = new Dictionary<string, bool>();

        public enum StoreStatusTypes
        {
            Active = 1
        }

        public enum LicenseTypes
        {
            Driver = 2
        }

        /// <summary>
        /// KPI display name or dashboard column header to the PresentationSalesObj property that
        /// holds its value ("Weather" is a property of its Store).
        /// </summary>
        public static Dictionary<string, string> KPIPropertyNames = new Dictionary<string, string>
        {
            {"Corp Id", "AboveStoreID"},
            {"Weather", "Weather"},
            {"Net Sales", "NetSales"},
            {"Labor %", "LaborPct"},
            {"Labor", "LaborAmt"},
            {"Same Wk LY", "LastYearSales"},
            {"Voids #", "VoidCnt"},
            {"Voids $", "Voids"},
            {"Comps $", "Comps"},
            {"GC Sold #", "GCCnt"},
            {"GC Sold $", "GCAmt"},
            {"Ord Cnt", "OrdCnt"},
            {"Open Orders", "OpenOrders"},
            {"Remvd $", "RemovedAmt"},
            {"Remvd Payments", "RemovedPayments"},
            {"Chk Avg", "CheckAvg"},
            {"Clocked In", "ClockedCnt"},
            {"Prev Wk Day", "PrevSales"},
            {"Prev Wk Day %", "PrevSalesPct"},
            {"Prev Week", "PrevSales"},
            {"Prev Week %", "PrevSalesPct"},
            {"Prev Month", "PrevSales"},
            {"Prev Month %", "PrevSalesPct"},
            {"Prev Year", "PrevSales"},
            {"Prev Year %", "PrevSalesPct"},
            {"Prev 12 Months", "PrevSales"},
            {"Prev 12 Months %", "PrevSalesPct"},
            {"Same Wk LY %", "LastYearSalesPct"},
            {"Remvd Itm $", "RemvdItmAmt"},
            {"Remvd Itm #", "RemvdItmCnt"},
            {"Payouts", "Payouts"},
            {"Over/Short", "OverShort"},
            {KPI.OrdMaxCnt, "MaxOrdCnt"}
        };
    }
}
