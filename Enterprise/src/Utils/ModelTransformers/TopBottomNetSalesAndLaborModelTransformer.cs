/*
 * Copies a top and bottom net sales and labor report into its presentation form, converting each
 * row and turning its money and labor figures into display text.
 */
using System.Collections.Generic;
using Enterprise.Models;
using Utilities;

namespace Enterprise.Utils.ModelTransformers
{
    class TopBottomNetSalesAndLaborModelTransformer : ModelTransformer<TopBottomNetSalesAndLaborModel, TopBottomNetSalesAndLaborPresentationModel>
    {
        public override TopBottomNetSalesAndLaborPresentationModel Transform(TopBottomNetSalesAndLaborModel model)
        {
            var presModel = new TopBottomNetSalesAndLaborPresentationModel();

            ReflectionHelper.FillPropertyValuesFrom(model, presModel);
            // This is assigned after the reflective copy, so the converted list is the value the
            // property ends with.
            presModel.NetSalesLaborList = GetNetSalesLaborList(model.DataObj);

            return presModel;
        }

        /// <summary>
        /// Converts every entry in the list. A null list throws.
        /// </summary>
        List<TopBottomNetSalesAndLaborPresentationModel.NetSalesLaborPresentationObj> GetNetSalesLaborList(List<TopBottomNetSalesAndLaborModel.NetSalesLaborObj> modelList)
        {
            var presModelList = new List<TopBottomNetSalesAndLaborPresentationModel.NetSalesLaborPresentationObj>();

            foreach (var obj in modelList)
            {
                var presObj = new TopBottomNetSalesAndLaborPresentationModel.NetSalesLaborPresentationObj();

                ReflectionHelper.FillPropertyValuesFrom(obj, presObj);
                // These two are set after the copy, so the formatted strings replace anything
                // copied into them. Net sales uses the current culture's currency format, and
                // labor gets a percent sign, so a value of 23.5 gives 23.5%.
                presObj.NetSales = obj.NetSales.ToString("C", System.Globalization.CultureInfo.CurrentCulture);
                presObj.LaborPercentage = string.Format("{0}%", obj.LaborPct);

                presModelList.Add(presObj);
            }

            return presModelList;
        }
    }
}
