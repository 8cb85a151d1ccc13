/*
 * Display form of day-part sales: BizDate, net sales and average order become strings while counts
 * stay ints. DayPartWithDate is set separately, since nothing here composes it from BizDate and
 * DayPart, so whoever fills a row sets all three.
 */
using DataService;
using System.Collections.Generic;


namespace Enterprise.Models
{
    //Models for Dayparts
    public class SalesByDayPartPresentationModel : BaseModel
    {
        public class DayPartPresentationObj
        {
            public int AboveStoreID { get; set; }
            public string BizDate { get; set; }
            public string DayPart { get; set; }
            public string DayPartWithDate { get; set; }
            public string NetSales { get; set; }
            public int OrdCnt { get; set; }
            public string AvgOrder { get; set; }
            public int VoidCnt { get; set; }
        }

        public List<DayPartPresentationObj> DayPartsList { get; set; }
        public string Message { get; set; }
        public bool Value { get; set; }
    }
}
