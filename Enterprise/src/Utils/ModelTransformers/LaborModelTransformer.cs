/*
 * Turns a labor model into its presentation form. Properties are filled from the model first. Then
 * each labor-type row is rebuilt, with Amt turned into currency text in the current culture and
 * the other fields copied unchanged.
 */
using System.Globalization;
using System.Linq;
using Enterprise.Models;
using Utilities;

namespace Enterprise.Utils.ModelTransformers
{
    /// <summary>
    /// Labor per labor type for display: only Amt becomes currency text.
    /// </summary>
    class LaborModelTransformer : ModelTransformer<LaborModel, LaborPresentationModel>
    {
        public override LaborPresentationModel Transform(LaborModel model)
        {
            var presModel = new LaborPresentationModel();

            // This runs first, so the DataObjList assignment below takes precedence over anything
            // it filled.
            ReflectionHelper.FillPropertyValuesFrom(model, presModel);
            // A null DataObj leaves DataObjList null, not empty. Amt uses the "C" format, so in an
            // en-US culture 1234.5 becomes "$1,234.50".
            presModel.DataObjList = model.DataObj?.Select(x => new LaborPresentationModel.LaborObj
            {
                LaborType = x.LaborType,
                EmpCnt = x.EmpCnt,
                Hours = x.Hours,
                Amt = x.Amt.ToString("C", CultureInfo.CurrentCulture),
                LaborPct = x.LaborPct
            }).ToList();

            return presModel;
        }
    }
}
