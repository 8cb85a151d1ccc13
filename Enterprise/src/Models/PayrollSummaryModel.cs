/*
 * Two summary shapes: PayrollSummaryModel groups a list of LaborObj entries under each employee
 * with rate, gross pay, reported tips and comp, while PayrollSummaryPresentationModel keeps one
 * row per employee and labor type carrying only hours. Both nest a class named PayrollSummaryObj;
 * these are distinct types and must be qualified by their outer class when both are in scope.
 */
using DataService;
using System.Collections.Generic;

namespace Enterprise.Models
{
    public class PayrollSummaryModel : BaseModel
    {
        public class PayrollSummaryObj
        {
            public int EmpKey { get; set; }
            public string EmpName { get; set; }
            public string SSNum { get; set; }
            /// <summary>
            /// Null until assigned; one employee can carry several labor types.
            /// </summary>
            public List<LaborObj> LaborTypes { get; set; }
        }

        public class LaborObj
        {
            public string LaborType { get; set; }
            public double RegHrs { get; set; }
            public double OTHrs { get; set; }
            public double Rate { get; set; }
            public double GrossPay { get; set; }
            public double ReportedTips { get; set; }
            public double Comp { get; set; }
        }

        public List<PayrollSummaryObj> PayrollSummary { get; set; }
        public string Message { get; set; }
        public bool Value { get; set; }
    }

    public class PayrollSummaryPresentationModel : BaseModel
    {
        public class PayrollSummaryObj
        {
            public int EmpKey { get; set; }
            public string EmpName { get; set; }
            public string LaborType { get; set; }
            public double RegHrs { get; set; }
            public double OTHrs { get; set; }
        }


        public List<PayrollSummaryObj> PayrollSummary { get; set; }
        public string Message { get; set; }
        public bool Value { get; set; }
    }
}
