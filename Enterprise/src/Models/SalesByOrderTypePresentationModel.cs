/*
 * Display form of order-type sales: amount and percentage become strings, the count stays an int,
 * and BizDate is not carried. Its nested SalesObj is a separate type from
 * SalesByOrderTypeModel.SalesObj.
 */
using DataService;
using System.Collections.Generic;

namespace Enterprise.Models
{
    //Models for order types
    public class SalesByOrderTypePresentationModel : BaseModel
    {
        public class SalesObj
        {
            public int AboveStoreID { get; set; }
            public string OrdType { get; set; }
            public int OrdCnt { get; set; }
            public string OrdAmt { get; set; }
            public string OrdPct { get; set; }
        }

        public List<SalesObj> DataObjList { get; set; }
        public string Message { get; set; }
        public bool Value { get; set; }
    }
}
