/*
 * Shapes payroll data for display as a tree: grand totals at the top, then a dictionary of
 * per-employee entries, each with a dictionary of per-week entries, each holding a list of row
 * details. Every level repeats the same set of totals, with hours, tip percentage and mileage as
 * doubles and money amounts as preformatted strings, so sums must be taken from numeric sources
 * before formatting. Nothing initializes the collections, so each stays null until a builder
 * assigns it.
 */
using DataService;
using System.Collections.Generic;

namespace Enterprise.Models
{
    public class PayrollDetailsPresentationModel : BaseModel
    {
        public class WeeklyEmployeePayrollDetails
        {
            public string EmpName { get; set; }
            /// <summary>
            /// The meaning of the int key is set by whoever fills the dictionary; adding a
            /// duplicate key through Add throws, while indexer assignment replaces the existing
            /// week.
            /// </summary>
            public Dictionary<int, PayrollWeekDetails> WeeklyPayrollDetailsDictionary { get; set; }
            /// <summary>
            /// Per-labor-type hour totals for this employee, kept beside the week breakdown rather
            /// than inside it.
            /// </summary>
            public List<EmployeeLaborTypeHoursTotal> LaborTypeHourTotals { get; set; }

            public double RegHrsEmpTotal { get; set; }
            public double OTHrsEmpTotal { get; set; }
            public string AmtEmpTotal { get; set; }
            public string CompEmpTotal { get; set; }
            public string GratEmpTotal { get; set; }
            public string TipsEmpTotal { get; set; }
            public string CCTipsEmpTotal { get; set; }
            public string TtlTipsEmpTotal { get; set; }
            public string SalesEmpTotal { get; set; }
            public double TipsPercentageEmpTotal { get; set; }
            public double MileageEmpTotal { get; set; }
        }
        public class EmployeeLaborTypeHoursTotal
        {
            public string LaborType { get; set; }
            public double RegHoursTotal { get; set; }
            public double OTHoursTotal { get; set; }
        }
        public class PayrollWeekDetails
        {
            public List<PresentationPayrollDetails> PayrollDetailsForWeek { get; set; }
            public double RegHrsTotal { get; set; }
            public double OTHrsTotal { get; set; }
            public string AmtTotal { get; set; }
            public string CompTotal { get; set; }
            public string GratTotal { get; set; }
            public string TipsTotal { get; set; }
            public string CCTipsTotal { get; set; }
            public string TtlTipsTotal { get; set; }
            public string SalesTotal { get; set; }
            public double TipsPercentageTotal { get; set; }
            public double MileageTotal { get; set; }
        }

        public class PresentationPayrollDetails
        {
            public string TimeRange { get; set; }
            public string LaborType { get; set; }
            public string Rate { get; set; }
            public double OtHrs { get; set; }
            public string Tips { get; set; }
            public string CCTips { get; set; }
            public string TtlTips { get; set; }
            /// <summary>
            /// The week and grand TipsPercentage totals are doubles, but the per-row percentage is
            /// a string.
            /// </summary>
            public string TipsPercentage { get; set; }
            public string Sales { get; set; }
            public string Comp { get; set; }
            public double RegHrs { get; set; }
            public double Mileage { get; set; }
            public string Grat { get; set; }
            public string Amt { get; set; }
        }

        

        /// <summary>
        /// A public field rather than a property, unlike the other members, and it starts null.
        /// </summary>
        public Dictionary<int, WeeklyEmployeePayrollDetails> EmployeePayrollDetails;
        public double RegHrsGrandTotal { get; set; }
        public double OTHrsGrandTotal { get; set; }
        public string AmtGrandTotal { get; set; }
        public string CompGrandTotal { get; set; }
        public string GratGrandTotal { get; set; }
        public string TipsGrandTotal { get; set; }
        public string CCTipsGrandTotal { get; set; }
        public string TtlTipsGrandTotal { get; set; }
        public string SalesGrandTotal { get; set; }
        public double TipsPercentageGrandTotal { get; set; }
        public double MileageGrandTotal { get; set; }

        public string Message { get; set; }
        public bool Value { get; set; }
    }
}
