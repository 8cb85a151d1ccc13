/*
 * Carries payroll detail rows as plain settable data: a list of nested PayrollDetail records
 * beside a Value flag and a Message string, all on a BaseModel subclass. No member computes
 * anything, so totals, formatting and checks belong to whatever code fills or reads it, and
 * PayrollDetailsPresentationModel holds the display-ready counterpart.
 */
using DataService;
using System.Collections.Generic;

namespace Enterprise.Models
{
    public class PayrollDetailsModel : BaseModel
    {
        /// <summary>
        /// One flat record per row with no constructor or defaults: numbers start at zero, bools at
        /// false and strings at null until assigned. Bizdate, InTime and OutTime are strings rather
        /// than DateTime, so any date or time math needs parsing first.
        /// </summary>
        public class PayrollDetail
        {
            public int EmpKey { get; set; }
            public string FName { get; set; }
            public string LName { get; set; }
            public string SSNum { get; set; }
            public string EmpNum { get; set; }
            public int WeekNum { get; set; }
            public string Bizdate { get; set; }
            public int RecType { get; set; }
            public string InTime { get; set; }
            public string OutTime { get; set; }
            public string LaborType { get; set; }
            public double Rate { get; set; }
            public double Hrs { get; set; }
            public double Tips { get; set; }
            public double CCTips { get; set; }
            public double Sales { get; set; }
            public double Comp { get; set; }
            public double RegHrs { get; set; }
            public double DlyOtHrs { get; set; }
            public double WklyOtHrs { get; set; }
            public bool IsPrevTime { get; set; }
            public bool MultiShift { get; set; }
            public double Mileage { get; set; }
            public bool RtnFrmBreak { get; set; }
            public bool DlyOTAlert { get; set; }
            public bool WklyOTAlert { get; set; }
            public bool DlyOTWarn { get; set; }
            public bool WklyOTWarn { get; set; }
            public double OTWarnRemHrs { get; set; }
            public bool Active { get; set; }
            public bool ShiftPay { get; set; }
            public double ShiftHrs { get; set; }
            public double Week1Reg { get; set; }
            public double Week2Reg { get; set; }
            public double Week1OT { get; set; }
            public double Week2OT { get; set; }
            public int LaborCatSeq { get; set; }
            public bool DailyOT10 { get; set; }
            public int InOutFlag { get; set; }
            public int TCKey { get; set; }
            public double Grat { get; set; }
            public string EditLabel { get; set; }
            public double AdditionalComp { get; set; }
            /// <summary>
            /// BegMileage and EndMileage are ints while Mileage is a double; nothing here derives
            /// one from the others, so keep them consistent where they are set.
            /// </summary>
            public int BegMileage { get; set; }
            public int EndMileage { get; set; }
            public bool HasOutOfStoreRate { get; set; }
            public bool HasCDTipped { get; set; }
            public double OutOfStoreRate { get; set; }
            public int EntID { get; set; }
            public int EmpEntID { get; set; }
            public double Amt { get; set; }
        }

        /// <summary>
        /// Starts null; check it before iterating.
        /// </summary>
        public List<PayrollDetail> PayrollDetails { get; set; }
        public bool Value { get; set; }
        public string Message { get; set; }
    }
}
