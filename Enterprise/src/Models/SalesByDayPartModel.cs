/*
 * Raw day-part sales rows, each tagged with a store ID and a DateTime business date, carrying net
 * sales and average order as doubles plus order and void counts. SalesByDayPartPresentationModel
 * holds the display form.
 */
using DataService;
using System;
using System.Collections.Generic;

namespace Enterprise.Models
{
    //Models for Dayparts
    public class SalesByDayPartModel : BaseModel
    {
        public class DayPartObj
        {
            public int AboveStoreID { get; set; }
            public DateTime BizDate { get; set; }
            public string DayPart { get; set; }
            public double NetSales { get; set; }
            public int OrdCnt { get; set; }
            public double AvgOrder { get; set; }
            public int VoidCnt { get; set; }
        }

        public List<DayPartObj> DataObj { get; set; }
        public string Message { get; set; }
        public bool Value { get; set; }
    }
}
