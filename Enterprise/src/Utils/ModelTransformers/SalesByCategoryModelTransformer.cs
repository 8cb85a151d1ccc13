/*
 * Turns a sales-by-category model into its presentation model, merging rows that share a
 * ReportCatName into one row per category. Transform creates the response and calls
 * ReflectionHelper.FillPropertyValuesFrom on it. Only when DataObj is non-null does it build
 * CategoriesList. GetCategoriesList groups the rows, hands the groups to
 * GetCategoryListForMultiDays for totals, then formats the money fields as currency strings.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Enterprise.Models;
using Utilities;
using Utilities.Extensions;

namespace Enterprise.Utils.ModelTransformers
{
	class SalesByCategoryModelTransformer : ModelTransformer<SalesByCategoryModel, SalesByCategoryPresentationModel>
	{
		public override SalesByCategoryPresentationModel Transform(SalesByCategoryModel model)
		{
			var resp = new SalesByCategoryPresentationModel();
			ReflectionHelper.FillPropertyValuesFrom(model, resp);
			if (model.DataObj != null)
			{
				resp.CategoriesList = GetCategoriesList(model.DataObj);
			}
			return resp;
		}

		private List<SalesByCategoryPresentationModel.CategoryPresentationObj> GetCategoriesList(
			List<SalesByCategoryModel.CategoryObj> categoriesList)
		{
			var categoriesPresentationList = new List<SalesByCategoryPresentationModel.CategoryPresentationObj>();

			// Rows are keyed by ReportCatName, and a null name makes ToDictionary throw
			// ArgumentNullException; an empty input gives an empty list.
			var categoriesDictionary = categoriesList.GroupBy(x => x.ReportCatName).ToDictionary(x => x.Key, x => x.ToList());

			var categoriesAggregatedList = GetCategoryListForMultiDays(categoriesDictionary);

			foreach (var transformedCategoryObj in categoriesAggregatedList)
			{
				var categoryPresentationObj = new SalesByCategoryPresentationModel.CategoryPresentationObj();
				categoryPresentationObj.AboveStoreID = transformedCategoryObj.AboveStoreID;
				// The "C" format uses the current culture's currency symbol and decimals, e.g.
				// 1234.5 shows as $1,234.50 under en-US.
				categoryPresentationObj.NetSales = transformedCategoryObj.NetSales.ToString("C", CultureInfo.CurrentCulture);
				categoryPresentationObj.TotalSales = transformedCategoryObj.TotalSales.ToString("C", CultureInfo.CurrentCulture);
				categoryPresentationObj.Discounts = transformedCategoryObj.Discounts.ToString("C", CultureInfo.CurrentCulture);
				categoryPresentationObj.ReportCatName = transformedCategoryObj.ReportCatName;
				categoriesPresentationList.Add(categoryPresentationObj);
			}

			return categoriesPresentationList;
		}

		/// <summary>
		/// Builds one CategoryObj per group, with NetSales, Discounts and TotalSales each totalled
		/// over every row of that group through GetSumOfProperty.
		/// </summary>
		private List<SalesByCategoryModel.CategoryObj> GetCategoryListForMultiDays(
			Dictionary<string, List<SalesByCategoryModel.CategoryObj>> categoriesDictionary)
		{
			var categoriesList = new List<SalesByCategoryModel.CategoryObj>();
			foreach (var keyValuePair in categoriesDictionary)
			{
				var transformedCategoryObj = new SalesByCategoryModel.CategoryObj();
				// Groups from GroupBy are never empty, so Value[0] always exists. Its AboveStoreID
				// stands for the whole group, so differing IDs within one category are not carried
				// over.
				transformedCategoryObj.AboveStoreID = keyValuePair.Value[0].AboveStoreID;
				transformedCategoryObj.ReportCatName = keyValuePair.Key;
				transformedCategoryObj.NetSales = keyValuePair.Value.GetSumOfProperty(x => x.NetSales);
				transformedCategoryObj.Discounts = keyValuePair.Value.GetSumOfProperty(x => x.Discounts);
				transformedCategoryObj.TotalSales = keyValuePair.Value.GetSumOfProperty(x => x.TotalSales);
				categoriesList.Add(transformedCategoryObj);
			}
			return categoriesList;
		}
	}
}
