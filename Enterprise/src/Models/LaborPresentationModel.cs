/*
 * Display copy of LaborModel rows in which only Amt becomes a string, while count, hours and
 * percentage stay numeric; the list is named DataObjList rather than DataObj.
 */
using System.Collections.Generic;
using DataService;
namespace Enterprise.Models
{
    public class LaborPresentationModel : IModel, BaseModel
    {
        public class LaborObj
        {
            public string LaborType { get; set; }
            public int EmpCnt { get; set; }
            public double Hours { get; set; }
            public string Amt { get; set; }
            public double LaborPct { get; set; }
        }

        public List<LaborObj> DataObjList { get; set; }

        public string Message { get; set; }
        public bool Value { get; set; }
    }
}
