/*
 * Converts a payroll summary model into presentation rows, one per employee. Each row joins the
 * employee's labor types into one newline-separated string and sums regular and overtime hours
 * across those labor types. ReflectionHelper.FillPropertyValuesFrom runs first. The PayrollSummary
 * list is then rebuilt only when the source list is non-null.
 */
using System.Collections.Generic;
using System.Linq;
using Enterprise.Models;
using Utilities;

namespace Enterprise.Utils.ModelTransformers
{
    class PayrollSummaryModelTransformer : ModelTransformer<PayrollSummaryModel, PayrollSummaryPresentationModel>
    {
        public override PayrollSummaryPresentationModel Transform(PayrollSummaryModel model)
        {
            PayrollSummaryPresentationModel summaryObj = new PayrollSummaryPresentationModel();
            ReflectionHelper.FillPropertyValuesFrom(model, summaryObj);
            
            // With a null source list, PayrollSummary keeps whatever the constructor and the
            // reflection fill left in it.
            if(model.PayrollSummary != null)
            {
                summaryObj.PayrollSummary = GetPayrollSummaryList(model.PayrollSummary);
            }
            return summaryObj;
        }

        /// <summary>
        /// Produces one presentation entry per source entry, in the same order. EmpKey and EmpName
        /// are copied directly.
        /// </summary>
        private List<PayrollSummaryPresentationModel.PayrollSummaryObj> GetPayrollSummaryList(List<PayrollSummaryModel.PayrollSummaryObj> modelList)
        {
            List<PayrollSummaryPresentationModel.PayrollSummaryObj> presentationObjList = new List<PayrollSummaryPresentationModel.PayrollSummaryObj>();
            PayrollSummaryPresentationModel.PayrollSummaryObj summObj;
            foreach ( PayrollSummaryModel.PayrollSummaryObj obj in modelList)
            {
                summObj = new PayrollSummaryPresentationModel.PayrollSummaryObj();
                summObj.EmpKey = obj.EmpKey;
                summObj.EmpName = obj.EmpName;
                summObj.LaborType = GetLaborTypes(obj.LaborTypes);
                summObj.RegHrs = GetRegHours(obj.LaborTypes);
                summObj.OTHrs = GetOTHours(obj.LaborTypes);
                presentationObjList.Add(summObj);
            }
            return presentationObjList;
        }

        /// <summary>
        /// For example, labor types A and B become "A\nB" in one cell; an empty list gives an empty
        /// string.
        /// </summary>
        private string GetLaborTypes(List<PayrollSummaryModel.LaborObj> laborTypes) {

            return string.Join("\n", laborTypes.Select(l => l.LaborType));
        }

        /// <summary>
        /// Sums RegHrs across labor types and starts from 0, so an empty list gives 0. GetOTHours
        /// follows the same pattern for OTHrs.
        /// </summary>
        private double GetRegHours(List<PayrollSummaryModel.LaborObj> laborTypes)
        {
            double hours = 0.0;
            foreach (PayrollSummaryModel.LaborObj obj in laborTypes)
            {
                hours += obj.RegHrs;
            }
            return hours;
        }

        private double GetOTHours(List<PayrollSummaryModel.LaborObj> laborTypes)
        {
            double hours = 0.0;
            foreach (PayrollSummaryModel.LaborObj obj in laborTypes)
            {
                hours += obj.OTHrs;
            }
            return hours;
        }

    }
}
