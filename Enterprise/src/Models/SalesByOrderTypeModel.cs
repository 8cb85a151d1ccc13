/*
 * Raw order-type sales rows per store and business date: order type, order count, and amount and
 * percentage as doubles, with a Value flag and Message string. The presentation counterpart drops
 * BizDate.
 */
using DataService;
using System;
using System.Collections.Generic;

namespace Enterprise.Models
{
    //Models for order types
    public class SalesByOrderTypeModel : BaseModel
    {
        public class SalesObj
        {
            public int AboveStoreID { get; set; }
            public DateTime BizDate { get; set; }
            public string OrdType { get; set; }
            public int OrdCnt { get; set; }
            public double OrdAmt { get; set; }
            public double OrdPct { get; set; }
        }

        public List<SalesObj> DataObj { get; set; }
        public bool Value { get; set; }
        public string Message { get; set; }
    }
}
