/*
 * Raw time-of-day sales rows per store and business date, with the slot given as separate Hour and
 * Minute ints, net sales and average order as doubles, and order and void counts as ints.
 */
using DataService;
using System;
using System.Collections.Generic;

namespace Enterprise.Models
{
    public class SalesByTimeModel : BaseModel
    {
        public class SalesObj
        {
            public int AboveStoreID { get; set; }
            public DateTime BizDate { get; set; }
            public int Hour { get; set; }
            public int Minute { get; set; }
            public double NetSales { get; set; }
            public int OrdCnt { get; set; }
            public double AvgOrder { get; set; }
            public int VoidCnt { get; set; }
        }

        public List<SalesObj> DataObj { get; set; }
        public bool Value { get; set; }
        public string Message { get; set; }

    }
}
