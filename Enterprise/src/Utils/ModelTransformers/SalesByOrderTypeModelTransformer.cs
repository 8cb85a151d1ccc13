/*
 * Converts a sales-by-order-type model into its presentation model, merging rows with the same
 * OrdType into one row each. Transform builds DataObjList only when DataObj is non-null, then
 * calls ReflectionHelper.FillPropertyValuesFrom. ConvertDataToPresentationList groups the rows.
 * GetOrderTypesListForMultiDays totals amounts and counts and averages the percentage, and the
 * results become currency and percent strings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Enterprise.Models;
using Utilities;
using Utilities.Extensions;

namespace Enterprise.Utils.ModelTransformers
{
	class SalesByOrderTypeModelTransformer : ModelTransformer<SalesByOrderTypeModel, SalesByOrderTypePresentationModel>
	{
		public override SalesByOrderTypePresentationModel Transform(SalesByOrderTypeModel model)
		{
			var resp = new SalesByOrderTypePresentationModel();

			if (model.DataObj != null)
			{
				resp.DataObjList = ConvertDataToPresentationList(model.DataObj);
			}
			ReflectionHelper.FillPropertyValuesFrom(model, resp);
			return resp;
		}

		private List<SalesByOrderTypePresentationModel.SalesObj> ConvertDataToPresentationList(
			List<SalesByOrderTypeModel.SalesObj> orderTypeList)
		{
			var presentationList = new List<SalesByOrderTypePresentationModel.SalesObj>();
			// A null OrdType key makes ToDictionary throw ArgumentNullException; an empty list
			// gives an empty DataObjList.
			var orderTypesDictionary = orderTypeList.GroupBy(x => x.OrdType)
			                                        .ToDictionary(x => x.Key, x => x.ToList());

			var orderTypesAggregatedList = GetOrderTypesListForMultiDays(orderTypesDictionary);

			SalesByOrderTypePresentationModel.SalesObj salesObj;

			foreach (var orderType in orderTypesAggregatedList)
			{
				salesObj = new SalesByOrderTypePresentationModel.SalesObj();
				salesObj.AboveStoreID = orderType.AboveStoreID;
				salesObj.OrdType = orderType.OrdType;
				salesObj.OrdCnt = orderType.OrdCnt;
				salesObj.OrdAmt = orderType.OrdAmt.ToString("C", CultureInfo.CurrentCulture);
				// The percent is written with the number's default current-culture ToString plus a
				// literal % sign rather than the "P" format, so 27.5 appears as 27.5% under en-US.
				salesObj.OrdPct = orderType.OrdPct + "%";
				presentationList.Add(salesObj);
			}

			return presentationList;
		}

		[SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
		private List<SalesByOrderTypeModel.SalesObj> GetOrderTypesListForMultiDays(
			Dictionary<string, List<SalesByOrderTypeModel.SalesObj>> orderTypesDictionary)
		{
			var orderTypesList = new List<SalesByOrderTypeModel.SalesObj>();
			foreach (var keyValuePair in orderTypesDictionary)
			{
				var transformedOrderTypes = new SalesByOrderTypeModel.SalesObj();
				transformedOrderTypes.AboveStoreID = keyValuePair.Value[0].AboveStoreID;
				transformedOrderTypes.BizDate = keyValuePair.Value[0].BizDate;
				transformedOrderTypes.OrdType = keyValuePair.Key;
				transformedOrderTypes.OrdAmt = keyValuePair.Value.GetSumOfProperty(a => a.OrdAmt);
				transformedOrderTypes.OrdCnt = keyValuePair.Value.GetSumOfProperty(a => a.OrdCnt);
				// OrdPct is a plain mean of the per-row percentages, not weighted by order count,
				// and is rounded to two places with halves away from zero, e.g. rows of 20 and 35
				// give 27.5. Count is never zero because each group holds at least one row.
				transformedOrderTypes.OrdPct = Math.Round(
					keyValuePair.Value.GetSumOfProperty(a => a.OrdPct) / keyValuePair.Value.Count, 2, MidpointRounding.AwayFromZero);
				orderTypesList.Add(transformedOrderTypes);
			}
			return orderTypesList;
		}
	}
}
