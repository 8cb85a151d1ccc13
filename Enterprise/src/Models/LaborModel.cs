/*
 * Holds labor rows, each labeled with a LaborType and carrying an employee count, hours, an amount
 * and a percentage as numbers, plus the Value and Message result fields.
 */
using System.Collections.Generic;
using DataService;
namespace Enterprise.Models
{
    public class LaborModel : IModel, BaseModel
    {
        public class LaborObj
        {
            public string LaborType { get; set; }
            public int EmpCnt { get; set; }
            public double Hours { get; set; }
            public double Amt { get; set; }
            public double LaborPct { get; set; }
        }

        public List<LaborObj> DataObj { get; set; }

        public bool Value { get; set; }
        public string Message { get; set; }
    }
}
