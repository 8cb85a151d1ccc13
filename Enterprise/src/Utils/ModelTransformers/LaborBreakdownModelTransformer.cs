using System.Globalization;
using System.Linq;
using Enterprise.Models;
using Utilities;

namespace Enterprise.Utils.ModelTransformers
{
    /// <summary>
    /// Labor per employee for display, with each row's labor as a percentage of the net sales
    /// given to the constructor (0% when there are no sales).
    /// </summary>
    class LaborBreakdownModelTransformer : ModelTransformer<LaborBreakdownModel, LaborBreakdownPresentationModel>
    {
        readonly double netSales;

        public LaborBreakdownModelTransformer(double netSales)
        {
            this.netSales = netSales;
        }

        public override LaborBreakdownPresentationModel Transform(LaborBreakdownModel model)
        {
            var presModel = new LaborBreakdownPresentationModel();

            ReflectionHelper.FillPropertyValuesFrom(model, presModel);
            presModel.DataObj = model.DataObj?.Select(x => new LaborBreakdownPresentationModel.LaborDetail
            {
                AboveStoreID = x.AboveStoreID,
                EmployeeName = x.EmployeeName,
                LaborType = x.LaborType,
                Hrs = x.Hrs.ToString("N2", CultureInfo.CurrentCulture),
                LaborAmt = x.LaborAmt.ToString("C", CultureInfo.CurrentCulture),
                LaborPct = string.Format("{0}%", netSales > 0 ? System.Math.Round((double)x.LaborAmt / netSales * 100, 2) : 0)
            }).ToList();

            return presModel;
        }
    }
}
