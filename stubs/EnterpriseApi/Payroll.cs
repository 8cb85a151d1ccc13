// Part of the backend stand-in (see Program.cs): a small working replacement for the app's REST server.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace EnterpriseApi
{
    /// <summary>
    /// mobile/GetPayrollSummary/ and mobile/GetPayrollDetails/: the punches of one store and date
    /// range, with regular and overtime hours from the weekly 40-hour rule (weeks start on the
    /// store's week start day as Payroll reads it: WeekStartDay - 2, 2 = Sunday). Both answers are
    /// built from the same punch list, so every employee of the summary is in the details.
    /// </summary>
    public static class Payroll
    {
        const double WeeklyRegularHours = 40;
        const double OvertimeFactor = 1.5;
        const string TimeFormat = "yyyy-MM-dd'T'HH:mm:ss";

        public class PayrollRequest
        {
            public string StartDate { get; set; }
            public string EndDate { get; set; }
            public int StoreNumber { get; set; }
        }

        /// <summary>
        /// A punch of the range with its pay.
        /// </summary>
        class PaidPunch
        {
            public Punch Punch { get; set; }
            public Employee Employee { get; set; }

            /// <summary>1 = the week holding StartDate.</summary>
            public int WeekNum { get; set; }

            /// <summary>OutTime, or for an open punch the time it counts up to.</summary>
            public DateTime End { get; set; }

            public double Hours { get; set; }
            public double RegHrs { get; set; }
            public double OtHrs { get; set; }
            public double Amt { get; set; }
        }

        public static void Map(WebApplication app, ApiData data)
        {
            Api.Map(app, data, "mobile/GetPayrollSummary/", GetPayrollSummary);
            Api.Map(app, data, "mobile/GetPayrollDetails/", GetPayrollDetails);
        }

        /// <summary>
        /// Per employee (by name) and labor type: regular and overtime hours, rate, gross pay, tips
        /// and comp.
        /// </summary>
        static object GetPayrollSummary(ApiRequest request)
        {
            var punches = PaidPunches(request, out var error);
            if (punches == null)
            {
                return new { Value = false, Success = false, Message = error, PayrollSummary = new object[0] };
            }

            var summary = punches.GroupBy(p => p.Employee)
                .OrderBy(e => e.Key.Name)
                .Select(e => new
                {
                    e.Key.EmpKey,
                    EmpName = e.Key.Name,
                    e.Key.SSNum,
                    LaborTypes = e.GroupBy(p => p.Punch.LaborType).OrderBy(t => t.Key).Select(t => new
                    {
                        LaborType = t.First().Punch.LaborTypeName,
                        RegHrs = Math.Round(t.Sum(p => p.RegHrs), 2),
                        OTHrs = Math.Round(t.Sum(p => p.OtHrs), 2),
                        Rate = (double)t.First().Punch.Rate,
                        GrossPay = Math.Round(t.Sum(p => p.Amt), 2),
                        ReportedTips = t.Sum(p => p.Punch.Tips + p.Punch.CCTips),
                        Comp = t.Sum(p => p.Punch.Comp)
                    }).ToList()
                }).ToList();
            return new { Value = true, Success = true, Message = "OK", PayrollSummary = summary };
        }

        /// <summary>
        /// One row per punch, by employee and in-time, with its week number, hours split into
        /// regular and weekly overtime, and Amt = Reg*Rate + OT*Rate*1.5.
        /// </summary>
        static object GetPayrollDetails(ApiRequest request)
        {
            var punches = PaidPunches(request, out var error);
            if (punches == null)
            {
                return new { Value = false, Success = false, Message = error, PayrollDetails = new object[0] };
            }

            var details = punches.OrderBy(p => p.Employee.EmpKey).ThenBy(p => p.Punch.InTime).Select(p => new
            {
                p.Employee.EmpKey,
                p.Employee.FName,
                p.Employee.LName,
                p.Employee.SSNum,
                p.Employee.EmpNum,
                p.WeekNum,
                Bizdate = p.Punch.BizDate.ToString(TimeFormat),
                InTime = p.Punch.InTime.ToString(TimeFormat),
                OutTime = p.End.ToString(TimeFormat),
                LaborType = p.Punch.LaborTypeName,
                Rate = (double)p.Punch.Rate,
                Hrs = p.Hours,
                p.Punch.Tips,
                p.Punch.CCTips,
                p.Punch.Sales,
                p.Punch.Comp,
                p.RegHrs,
                WklyOtHrs = p.OtHrs,
                p.Punch.Mileage,
                p.Punch.TCKey,
                p.Punch.Grat,
                p.Amt
            }).ToList();
            return new { Value = true, Success = true, Message = "OK", PayrollDetails = details };
        }

        /// <summary>
        /// The punches of the requested store with a business date in the range, each with its
        /// pay; null (and the error) when the request names no valid range or not one of the
        /// user's stores. Overtime counts each employee's hours through the whole week in
        /// in-time order, so a week cut by StartDate still counts its earlier days towards 40.
        /// </summary>
        static List<PaidPunch> PaidPunches(ApiRequest request, out string error)
        {
            var body = request.Body<PayrollRequest>();
            var data = request.Data;
            var start = Api.ParseDate(body.StartDate);
            var end = Api.ParseDate(body.EndDate);
            var store = data.StoresOf(request.User).FirstOrDefault(s => s.ID == body.StoreNumber);
            error = null;
            if (start == null || end == null)
            {
                error = "Invalid date range";
                return null;
            }
            if (store == null)
            {
                error = "Store not found";
                return null;
            }

            var weekStartDay = (DayOfWeek)(store.WeekStartDay - 2);
            var firstWeek = WeekStart(start.Value, weekStartDay);
            var now = ApiData.Now;
            var paid = new List<PaidPunch>();
            var weeks = data.Punches
                .Where(p => p.StoreID == store.ID && p.BizDate >= firstWeek && p.BizDate <= end.Value)
                .GroupBy(p => (p.EmpKey, Week: WeekStart(p.BizDate, weekStartDay)));
            foreach (var week in weeks)
            {
                double weekHours = 0;
                foreach (var punch in week.OrderBy(p => p.InTime))
                {
                    var punchEnd = EndOf(punch, now, data.Settings.CloseHour);
                    var pay = PayOf(punch, punchEnd, weekHours);
                    weekHours += pay.Hours;
                    if (punch.BizDate < start.Value)
                    {
                        continue;
                    }

                    paid.Add(new PaidPunch
                    {
                        Punch = punch,
                        Employee = data.Employee(punch.EmpKey),
                        WeekNum = (week.Key.Week - firstWeek).Days / 7 + 1,
                        End = punchEnd,
                        Hours = pay.Hours,
                        RegHrs = pay.Regular,
                        OtHrs = pay.Overtime,
                        Amt = pay.Amount
                    });
                }
            }
            return paid;
        }

        /// <summary>
        /// The pay of a punch ending at end, after weekHours earlier hours of the employee's week:
        /// hours beyond 40 in the week are overtime at 1.5 times the rate; hours and pay are
        /// rounded to 2 per punch.
        /// </summary>
        public static (double Hours, double Regular, double Overtime, double Amount) PayOf(Punch punch, DateTime end, double weekHours)
        {
            var hours = Math.Round((end - punch.InTime).TotalHours, 2);
            var regular = Math.Round(Math.Max(0, Math.Min(hours, WeeklyRegularHours - weekHours)), 2);
            var overtime = Math.Round(hours - regular, 2);
            var rate = (double)punch.Rate;
            return (hours, regular, overtime, Math.Round(regular * rate + overtime * rate * OvertimeFactor, 2));
        }

        /// <summary>
        /// The first day of the week holding date.
        /// </summary>
        public static DateTime WeekStart(DateTime date, DayOfWeek weekStartDay)
        {
            return date.Date.AddDays(-(((int)date.DayOfWeek - (int)weekStartDay + 7) % 7));
        }

        /// <summary>
        /// A punch ends at its OutTime, an open one at the store's close on its business date (so
        /// a later run does not count days of work); either counts no later than now (a shift
        /// still to come counts nothing) and no earlier than its InTime.
        /// </summary>
        public static DateTime EndOf(Punch punch, DateTime now, int closeHour)
        {
            var end = punch.OutTime ?? punch.BizDate.Date.AddHours(closeHour);
            if (now < end)
            {
                end = now;
            }
            return end > punch.InTime ? end : punch.InTime;
        }
    }
}
