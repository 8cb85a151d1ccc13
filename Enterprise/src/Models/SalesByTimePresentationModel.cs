/*
 * Display form of time-of-day sales: each row's slot is a single Time string, money values are
 * strings, and counts stay ints. Three lists hold hourly, half-hour and quarter-hour rows, each
 * null until assigned.
 */
using DataService;
using System.Collections.Generic;

namespace Enterprise.Models
{
    public class SalesByTimePresentationModel : BaseModel
    {
        public class SalesObj
        {
            public int AboveStoreID { get; set; }
            public string Time { get; set; }
            public string NetSales { get; set; }
            public int OrdCnt { get; set; }
            public string AvgOrder { get; set; }
            public int VoidCnt { get; set; }
        }

        public List<SalesObj> HourDataObjList { get; set; }
        public List<SalesObj> HalfHourDataObjList { get; set; }
        public List<SalesObj> QuarterHourDataObjList { get; set; }
        public string Message { get; set; }
        public bool Value { get; set; }

    }
}
