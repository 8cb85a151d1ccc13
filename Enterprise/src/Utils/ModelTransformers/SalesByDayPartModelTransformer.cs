/*
 * Converts a sales-by-day-part model into its presentation model. Transform runs
 * ReflectionHelper.FillPropertyValuesFrom and, only for a non-null DataObj, builds DayPartsList.
 * GetDayPartsList groups rows by DayPart, and GetDayPartsListForMultiDays reduces each group to
 * one row with totals and a recomputed average order. The results are then formatted as date and
 * currency strings.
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
	/// <summary>
	/// Collapses per-day day-part rows into one row per DayPart, summing sales and counts and
	/// taking the average order from the sums.
	/// </summary>
	class SalesByDayPartModelTransformer : ModelTransformer<SalesByDayPartModel, SalesByDayPartPresentationModel>
	{
		public override SalesByDayPartPresentationModel Transform(SalesByDayPartModel model)
		{
			var resp = new SalesByDayPartPresentationModel();
			ReflectionHelper.FillPropertyValuesFrom(model, resp);
			if (model.DataObj != null)
			{
				resp.DayPartsList = GetDayPartsList(model.DataObj);
			}
			return resp;
		}

		private List<SalesByDayPartPresentationModel.DayPartPresentationObj> GetDayPartsList(
			List<SalesByDayPartModel.DayPartObj> dayPartsList)
		{
			var dayPartsPresentationList = new List<SalesByDayPartPresentationModel.DayPartPresentationObj>();

			// A null DayPart key makes ToDictionary throw ArgumentNullException; an empty input
			// yields an empty DayPartsList.
			var dayPartsDictionary = dayPartsList.GroupBy(x => x.DayPart)
			                                       .ToDictionary(x => x.Key, x => x.ToList());

			var dayPartsAggregatedList = GetDayPartsListForMultiDays(dayPartsDictionary);

			foreach (var transformedDayPartObj in dayPartsAggregatedList)
			{
				var dayPartPresentationObj = new SalesByDayPartPresentationModel.DayPartPresentationObj();
				dayPartPresentationObj.AboveStoreID = transformedDayPartObj.AboveStoreID;
				// BizDate comes from the first row of the group, so a merged day part shows only
				// that first date, in the current culture's short date pattern.
				dayPartPresentationObj.BizDate = transformedDayPartObj.BizDate.ToString("d");
				dayPartPresentationObj.DayPart = transformedDayPartObj.DayPart;
				// Built from the already formatted date, giving the short date, one space, then
				// the day part name.
				dayPartPresentationObj.DayPartWithDate = dayPartPresentationObj.BizDate + " " + dayPartPresentationObj.DayPart;
				dayPartPresentationObj.NetSales = transformedDayPartObj.NetSales.ToString("C", CultureInfo.CurrentCulture);
				// AvgOrder was rounded to two places before formatting, so the currency string
				// shows the rounded value.
				dayPartPresentationObj.AvgOrder = transformedDayPartObj.AvgOrder.ToString("C", CultureInfo.CurrentCulture);
				dayPartPresentationObj.OrdCnt = transformedDayPartObj.OrdCnt;
				dayPartPresentationObj.VoidCnt = transformedDayPartObj.VoidCnt;
				dayPartsPresentationList.Add(dayPartPresentationObj);
			}

			return dayPartsPresentationList;
		}

		private List<SalesByDayPartModel.DayPartObj> GetDayPartsListForMultiDays(
			Dictionary<string, List<SalesByDayPartModel.DayPartObj>> dayPartsDictionary)
		{
			var dayPartsList = new List<SalesByDayPartModel.DayPartObj>();
			foreach (var keyValuePair in dayPartsDictionary)
			{
				var transformedDayPartObj = new SalesByDayPartModel.DayPartObj();
				// Groups from GroupBy are never empty, so Value[0] is always present, and its
				// AboveStoreID and BizDate represent the whole group.
				transformedDayPartObj.AboveStoreID = keyValuePair.Value[0].AboveStoreID;
				transformedDayPartObj.BizDate = keyValuePair.Value[0].BizDate;
				transformedDayPartObj.DayPart = keyValuePair.Key;
				transformedDayPartObj.NetSales = keyValuePair.Value.GetSumOfProperty(x => x.NetSales);
				// OrdCnt must be totalled before AvgOrder below, which divides the summed NetSales
				// by it rather than averaging the per-row AvgOrder values.
				transformedDayPartObj.OrdCnt = keyValuePair.Value.GetSumOfProperty(x => x.OrdCnt);
				transformedDayPartObj.VoidCnt = keyValuePair.Value.GetSumOfProperty(x => x.VoidCnt);
				// Net sales over orders of all days, e.g. $10.00 on one order and $60.00 on three
				// give $17.50; 0 when the day part has no orders (only voids).
				transformedDayPartObj.AvgOrder = Math.Round(
					transformedDayPartObj.OrdCnt != 0 ? transformedDayPartObj.NetSales / transformedDayPartObj.OrdCnt : 0, 2, MidpointRounding.AwayFromZero);
				dayPartsList.Add(transformedDayPartObj);
			}
			return dayPartsList;
		}
	}
}
