/*
 * Store rankings by net sales and labor. The raw model holds net sales, labor amount and labor
 * percentage as doubles. The presentation model turns net sales and labor percentage into strings
 * but keeps LaborAmt a double, so numeric labor sorting or math still works on display rows.
 */
using DataService;
using System.Collections.Generic;

namespace Enterprise.Models
{
    public class TopBottomNetSalesAndLaborModel : BaseModel
    {
        public class NetSalesLaborObj
        {
            public int AboveStoreID { get; set; }
            public string StoreName { get; set; }
            public double NetSales { get; set; }
            public double LaborAmt { get; set; }
            /// <summary>
            /// Becomes the LaborPercentage string in the presentation row; nothing here does that
            /// conversion.
            /// </summary>
            public double LaborPct { get; set; }
        }

        public List<NetSalesLaborObj> DataObj { get; set; }
        public string Message { get; set; }
        public bool Value { get; set; }
    }

    public class TopBottomNetSalesAndLaborPresentationModel : BaseModel
    {
        public class NetSalesLaborPresentationObj
        {
            public int AboveStoreID { get; set; }
            public string StoreName { get; set; }
            public string NetSales { get; set; }
            public string LaborPercentage { get; set; }
            public double LaborAmt { get; set; }
        }

        public List<NetSalesLaborPresentationObj> NetSalesLaborList { get; set; }
        public string Message { get; set; }
        public bool Value { get; set; }
    }
}
