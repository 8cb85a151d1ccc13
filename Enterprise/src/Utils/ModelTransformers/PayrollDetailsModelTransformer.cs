/*
 * Turns flat payroll detail rows into a nested presentation model. Rows are grouped by EmpKey,
 * then each employee's rows are grouped by WeekNum and, separately, by LaborType. Each level sums
 * hours, pay, tips, sales and mileage from the level below it. Money is stored as current-culture
 * currency strings at every level, so employee and grand totals parse those strings back with
 * NumberStyles.Currency before summing; parsing and formatting must therefore run under the same
 * culture. Tip percentage is recomputed at each level from that level's summed tips and sales, not
 * averaged from the level below.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Enterprise.Models;
using Utilities;
using Utilities.Extensions;

namespace Enterprise.Utils.ModelTransformers
{
    internal class PayrollDetailsModelTransformer : ModelTransformer<PayrollDetailsModel, PayrollDetailsPresentationModel>
    {
        /// <summary>
        /// Builds the per-employee blocks first, then derives grand totals from their formatted
        /// strings. Hours and mileage are summed as plain numbers, while money goes through a
        /// string-to-double parse. After the totals are set, the source model and the result are
        /// passed to ReflectionHelper.FillPropertyValuesFrom.
        /// </summary>
        public override PayrollDetailsPresentationModel Transform(PayrollDetailsModel model)
        {
            PayrollDetailsPresentationModel payroll = new PayrollDetailsPresentationModel();
            payroll.EmployeePayrollDetails = GetWeeklyEmployeePayrollDetails(model);
            List<PayrollDetailsPresentationModel.WeeklyEmployeePayrollDetails> employeeobjList = payroll.EmployeePayrollDetails.Values.ToList<PayrollDetailsPresentationModel.WeeklyEmployeePayrollDetails>();
            
            // These two sums are kept as doubles because each feeds both a formatted total and the
            // grand tip percentage.
            double ttlTipsGrandTotal = employeeobjList.GetSumOfProperty(p => double.Parse(p.TtlTipsEmpTotal, NumberStyles.Currency));
            double salesGrandTotal = employeeobjList.GetSumOfProperty(p => double.Parse(p.SalesEmpTotal, NumberStyles.Currency));
           
            payroll.RegHrsGrandTotal = employeeobjList.GetSumOfProperty(p => p.RegHrsEmpTotal);
            payroll.OTHrsGrandTotal = employeeobjList.GetSumOfProperty(p => p.OTHrsEmpTotal);
            // Each employee total is a string such as "$1,234.50" under en-US;
            // NumberStyles.Currency accepts the symbol and group separators, and double.Parse here
            // reads them with the current culture.
            payroll.AmtGrandTotal = employeeobjList.GetSumOfProperty(p => double.Parse(p.AmtEmpTotal, NumberStyles.Currency)).ToString("C",CultureInfo.CurrentCulture);
            payroll.CompGrandTotal = employeeobjList.GetSumOfProperty(p => double.Parse(p.CompEmpTotal, NumberStyles.Currency)).ToString("C", CultureInfo.CurrentCulture);
            payroll.GratGrandTotal = employeeobjList.GetSumOfProperty(p => double.Parse(p.GratEmpTotal, NumberStyles.Currency)).ToString("C", CultureInfo.CurrentCulture);
            payroll.TipsGrandTotal = employeeobjList.GetSumOfProperty(p => double.Parse(p.TipsEmpTotal, NumberStyles.Currency)).ToString("C", CultureInfo.CurrentCulture);
            payroll.CCTipsGrandTotal = employeeobjList.GetSumOfProperty(p => double.Parse(p.CCTipsEmpTotal, NumberStyles.Currency)).ToString("C", CultureInfo.CurrentCulture);
            payroll.TtlTipsGrandTotal = ttlTipsGrandTotal.ToString("C", CultureInfo.CurrentCulture);

            payroll.SalesGrandTotal = salesGrandTotal.ToString("C", CultureInfo.CurrentCulture);
            // Computed from the summed totals, not from employee percentages: tips 150 on sales
            // 1000 give 15, even if one employee had 30 and another 10.
            payroll.TipsPercentageGrandTotal = CalculateTipsPercentage(ttlTipsGrandTotal, salesGrandTotal);

            payroll.MileageGrandTotal = employeeobjList.GetSumOfProperty(p => p.MileageEmpTotal);

            ReflectionHelper.FillPropertyValuesFrom(model, payroll);
            return payroll;
        }

        /// <summary>
        /// Maps each EmpKey to that employee's block. GroupBy yields each key once, in order of
        /// first appearance, so Add never meets a duplicate key. An empty PayrollDetails list gives
        /// an empty dictionary.
        /// </summary>
        Dictionary<int, PayrollDetailsPresentationModel.WeeklyEmployeePayrollDetails> GetWeeklyEmployeePayrollDetails(PayrollDetailsModel model)
        {
            Dictionary<int, PayrollDetailsPresentationModel.WeeklyEmployeePayrollDetails> weeklyEmpPayrollDetailsDict = new Dictionary<int, PayrollDetailsPresentationModel.WeeklyEmployeePayrollDetails>();

            IEnumerable<IGrouping<int, PayrollDetailsModel.PayrollDetail>> allEmployees = model.PayrollDetails.GroupBy(e => e.EmpKey);
            foreach(IGrouping<int,PayrollDetailsModel.PayrollDetail> employee in allEmployees)
            {                
                weeklyEmpPayrollDetailsDict.Add(
                    employee.Key, 
                    GetWeeklyEmployeePayrollDetails(employee.ToList())
                );
            }
            return weeklyEmpPayrollDetailsDict;
        }

        /// <summary>
        /// Builds one employee's block from all of that employee's rows. The list comes from a
        /// group, so it is never empty and index 0 exists. EmpName takes LName from the first row.
        /// The week breakdown and the labor-type breakdown are built independently from the same
        /// rows.
        /// </summary>
        PayrollDetailsPresentationModel.WeeklyEmployeePayrollDetails GetWeeklyEmployeePayrollDetails(List<PayrollDetailsModel.PayrollDetail> employeeDetailObjList)
        {
            PayrollDetailsPresentationModel.WeeklyEmployeePayrollDetails employeeDetailObj = new PayrollDetailsPresentationModel.WeeklyEmployeePayrollDetails()
            {
                EmpName = employeeDetailObjList[0].LName,
                WeeklyPayrollDetailsDictionary = GetWeeklyPayrollDictionary(employeeDetailObjList),
                LaborTypeHourTotals = GetLabourTypeHourTotals(employeeDetailObjList)
            };

            List<PayrollDetailsPresentationModel.PayrollWeekDetails> weekObjList = employeeDetailObj.WeeklyPayrollDetailsDictionary.Values.ToList();

            // Adds the parsed Tips and CCTips of each week. This equals the sum of the weeks'
            // TtlTipsTotal values, but the stored strings are not re-read.
            double ttlTipsEmpTotal = weekObjList.GetSumOfProperty(p => (double.Parse(p.TipsTotal, NumberStyles.Currency) + double.Parse(p.CCTipsTotal, NumberStyles.Currency)));
            double salesEmpTotal = weekObjList.GetSumOfProperty(p => double.Parse(p.SalesTotal, NumberStyles.Currency));

            employeeDetailObj.RegHrsEmpTotal = weekObjList.GetSumOfProperty(p => p.RegHrsTotal);
            employeeDetailObj.OTHrsEmpTotal = weekObjList.GetSumOfProperty(p => p.OTHrsTotal);
            employeeDetailObj.AmtEmpTotal = weekObjList.GetSumOfProperty(p => double.Parse(p.AmtTotal, NumberStyles.Currency)).ToString("C", CultureInfo.CurrentCulture);
            employeeDetailObj.CompEmpTotal = weekObjList.GetSumOfProperty(p => double.Parse(p.CompTotal, NumberStyles.Currency)).ToString("C", CultureInfo.CurrentCulture);
            employeeDetailObj.GratEmpTotal = weekObjList.GetSumOfProperty(p => double.Parse(p.GratTotal, NumberStyles.Currency)).ToString("C", CultureInfo.CurrentCulture);
            employeeDetailObj.TipsEmpTotal = weekObjList.GetSumOfProperty(p => double.Parse(p.TipsTotal, NumberStyles.Currency)).ToString("C", CultureInfo.CurrentCulture);
            employeeDetailObj.CCTipsEmpTotal = weekObjList.GetSumOfProperty(p => double.Parse(p.CCTipsTotal, NumberStyles.Currency)).ToString("C", CultureInfo.CurrentCulture);
            employeeDetailObj.TtlTipsEmpTotal = ttlTipsEmpTotal.ToString("C", CultureInfo.CurrentCulture);

            employeeDetailObj.SalesEmpTotal = salesEmpTotal.ToString("C", CultureInfo.CurrentCulture);
            // Uses the employee's summed tips and sales, following the same rule as the grand and
            // week levels.
            employeeDetailObj.TipsPercentageEmpTotal = CalculateTipsPercentage(ttlTipsEmpTotal, salesEmpTotal);

            employeeDetailObj.MileageEmpTotal = weekObjList.GetSumOfProperty(p => p.MileageTotal);

            return employeeDetailObj;
        }

        /// <summary>
        /// Splits one employee's rows by WeekNum. Dictionary order follows the first appearance of
        /// each week in the input.
        /// </summary>
        Dictionary<int, PayrollDetailsPresentationModel.PayrollWeekDetails> GetWeeklyPayrollDictionary(List<PayrollDetailsModel.PayrollDetail> employeeDetailObjList)
        {
            Dictionary<int, PayrollDetailsPresentationModel.PayrollWeekDetails> weeklyPayrollKeyValuePair = new Dictionary<int, PayrollDetailsPresentationModel.PayrollWeekDetails>();
            IEnumerable<IGrouping<int, PayrollDetailsModel.PayrollDetail>> allWeeks = employeeDetailObjList.GroupBy(w => w.WeekNum);
            foreach(IGrouping<int, PayrollDetailsModel.PayrollDetail> week in allWeeks)
            {
                weeklyPayrollKeyValuePair.Add(week.Key, GetPayrollWeekDetails(week.ToList()));
            }
            return weeklyPayrollKeyValuePair;
        }

        /// <summary>
        /// Totals hours per labor type across all of the employee's weeks; money is not broken down
        /// here. Overtime comes from WklyOtHrs. Rows with a null LaborType form their own group,
        /// because GroupBy accepts null keys.
        /// </summary>
        private List<PayrollDetailsPresentationModel.EmployeeLaborTypeHoursTotal> GetLabourTypeHourTotals(List<PayrollDetailsModel.PayrollDetail> employeeDetailObjList)
        {
            List<PayrollDetailsPresentationModel.EmployeeLaborTypeHoursTotal> totals = new List<PayrollDetailsPresentationModel.EmployeeLaborTypeHoursTotal>();
            PayrollDetailsPresentationModel.EmployeeLaborTypeHoursTotal obj;
            
            IEnumerable<IGrouping<string, PayrollDetailsModel.PayrollDetail>> allLabourTypes = employeeDetailObjList.GroupBy(l => l.LaborType);
            foreach (IGrouping<string,PayrollDetailsModel.PayrollDetail> LabTypeObj in allLabourTypes)
            {
                obj = new PayrollDetailsPresentationModel.EmployeeLaborTypeHoursTotal();
                obj.LaborType = LabTypeObj.Key;
                obj.RegHoursTotal = LabTypeObj.ToList().GetSumOfProperty(p => p.RegHrs);
                obj.OTHoursTotal = LabTypeObj.ToList().GetSumOfProperty(p => p.WklyOtHrs);
                totals.Add(obj);
            }
            return totals;
        }

        /// <summary>
        /// Sums the raw double fields of one week's rows, so this is the only level whose totals
        /// are exact before formatting. Higher levels add up rounded currency strings. For example,
        /// 0.004 of Amt in each of two weeks shows as "$0.00" per week, and the employee total
        /// becomes 0 rather than 0.008.
        /// </summary>
        PayrollDetailsPresentationModel.PayrollWeekDetails GetPayrollWeekDetails(List<PayrollDetailsModel.PayrollDetail> weeksDetailObjList)
        {
            PayrollDetailsPresentationModel.PayrollWeekDetails weekDetailObj = new PayrollDetailsPresentationModel.PayrollWeekDetails();

            // Total tips are Tips plus CCTips per row, matching what TtlTipsTotal shows.
            double ttlTipsFloat = weeksDetailObjList.GetSumOfProperty(p => p.Tips + p.CCTips);
            double salesFloat = weeksDetailObjList.GetSumOfProperty(p => p.Sales);

            // Keeps one presentation row per input row, in input order, under the week's totals.
            weekDetailObj.PayrollDetailsForWeek = GetPayrollDetailsForWeekList(weeksDetailObjList);

            weekDetailObj.RegHrsTotal = weeksDetailObjList.GetSumOfProperty(p => p.RegHrs);
            weekDetailObj.OTHrsTotal = weeksDetailObjList.GetSumOfProperty(p => p.WklyOtHrs);
            weekDetailObj.AmtTotal = weeksDetailObjList.GetSumOfProperty(p => p.Amt).ToString("C", CultureInfo.CurrentCulture);
            weekDetailObj.CompTotal = weeksDetailObjList.GetSumOfProperty(p => p.Comp).ToString("C", CultureInfo.CurrentCulture);
            weekDetailObj.GratTotal = weeksDetailObjList.GetSumOfProperty(p => p.Grat).ToString("C", CultureInfo.CurrentCulture);
            weekDetailObj.TipsTotal = weeksDetailObjList.GetSumOfProperty(p => p.Tips).ToString("C", CultureInfo.CurrentCulture);
            weekDetailObj.CCTipsTotal = weeksDetailObjList.GetSumOfProperty(p => p.CCTips).ToString("C", CultureInfo.CurrentCulture);
            weekDetailObj.TtlTipsTotal = ttlTipsFloat.ToString("C", CultureInfo.CurrentCulture);

            weekDetailObj.SalesTotal = salesFloat.ToString("C", CultureInfo.CurrentCulture);
            weekDetailObj.TipsPercentageTotal = CalculateTipsPercentage(ttlTipsFloat, salesFloat);

            weekDetailObj.MileageTotal = weeksDetailObjList.GetSumOfProperty(p => p.Mileage);

            return weekDetailObj;
        }

        /// <summary>
        /// Maps each row in order; an empty input gives an empty list.
        /// </summary>
        private List<PayrollDetailsPresentationModel.PresentationPayrollDetails> GetPayrollDetailsForWeekList(List<PayrollDetailsModel.PayrollDetail> weekDetailObjList)
        {
            List<PayrollDetailsPresentationModel.PresentationPayrollDetails> payrollDetailsForWeek = new List<PayrollDetailsPresentationModel.PresentationPayrollDetails>();
            foreach(PayrollDetailsModel.PayrollDetail detailObj in weekDetailObjList)
            {
                payrollDetailsForWeek.Add(TransformPresentationPayrollDetails(detailObj));
            }
            return payrollDetailsForWeek;
        }

        /// <summary>
        /// Formats a single shift row. Money fields become current-culture currency strings, while
        /// hours and mileage stay numeric.
        /// </summary>
        PayrollDetailsPresentationModel.PresentationPayrollDetails TransformPresentationPayrollDetails(PayrollDetailsModel.PayrollDetail detailObj)
        {
            PayrollDetailsPresentationModel.PresentationPayrollDetails payrollObj = new PayrollDetailsPresentationModel.PresentationPayrollDetails();
            double ttlTipsFloat = detailObj.Tips + detailObj.CCTips;

            // InTime and OutTime are strings parsed with the current culture and shown with the
            // "g" pattern (short date plus short time). A string that cannot be parsed throws
            // FormatException.
            payrollObj.TimeRange = DateTime.Parse(detailObj.InTime).ToString("g") + " - " + DateTime.Parse(detailObj.OutTime).ToString("g");
            payrollObj.LaborType = detailObj.LaborType;
            payrollObj.RegHrs = detailObj.RegHrs;
            payrollObj.OtHrs = detailObj.WklyOtHrs;
            payrollObj.Rate = detailObj.Rate.ToString("C", CultureInfo.CurrentCulture);
            payrollObj.Amt = detailObj.Amt.ToString("C", CultureInfo.CurrentCulture);
            payrollObj.Comp = detailObj.Comp.ToString("C", CultureInfo.CurrentCulture);
            payrollObj.Grat = detailObj.Grat.ToString("C", CultureInfo.CurrentCulture);
            payrollObj.Tips = detailObj.Tips.ToString("C", CultureInfo.CurrentCulture);
            payrollObj.CCTips = detailObj.CCTips.ToString("C", CultureInfo.CurrentCulture);
            payrollObj.TtlTips = ttlTipsFloat.ToString("C", CultureInfo.CurrentCulture);
            payrollObj.Sales = detailObj.Sales.ToString("C", CultureInfo.CurrentCulture);
            // Only this row level appends "%"; the week, employee and grand levels store the bare
            // number. The double uses default formatting, so 12.5 becomes "12.5%".
            payrollObj.TipsPercentage = CalculateTipsPercentage(ttlTipsFloat, detailObj.Sales) + "%";
            payrollObj.Mileage = detailObj.Mileage;
            return payrollObj;
        }

        /// <summary>
        /// Returns tips as a percentage of sales, rounded to two decimals with midpoints rounded
        /// away from zero. For example, 25 on 200 gives 12.5, and 1 on 3 gives 33.33. Zero sales
        /// returns 0 instead of dividing.
        /// </summary>
        private double CalculateTipsPercentage(double totalTips, double sales)
        {
            return Math.Round(sales != 0 ? (totalTips / sales) * 100 : 0, 2, MidpointRounding.AwayFromZero);
        }
    }
}
