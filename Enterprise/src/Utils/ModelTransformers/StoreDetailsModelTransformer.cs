/*
 * Maps a store's sales summary to a details model. The constructor takes a snapshot of the summary
 * as a dictionary from label to text. Transform builds the detail rows through KPIHelper from the
 * configured settings array and marks whether the business date is today. The two steps take their
 * models separately, so the dictionary always reflects the constructor's argument.
 */
using System;
using System.Collections.Generic;
using Enterprise.Models;
using Utilities;

namespace Enterprise.Utils.ModelTransformers
{
    class StoreDetailsModelTransformer : ModelTransformer<MobileSalesPresentationModel.PresentationSalesObj, StoreDetailsPresentationModel>
    {
        Dictionary<string, string> SalesDataDictionary { get; set; }

        public StoreDetailsModelTransformer(MobileSalesPresentationModel.PresentationSalesObj model)
        {
            // The initializer calls Add for each pair, so a repeated label throws
            // ArgumentException. Numeric fields become text through ToString, string fields are
            // copied as they are, and a null Store throws when Weather is read.
            SalesDataDictionary = new Dictionary<string, string>
            {
                {"Corp Id", model.AboveStoreID.ToString()},
                {"Weather", model.Store.Weather},
                {"Net Sales", model.NetSales},
                {"Labor %", model.LaborPct.ToString()},
                {"Labor", model.LaborAmt },
                {"Same Wk LY", model.LastYearSales },
                {"Voids #", model.VoidCnt.ToString() },
                {"Voids $", model.Voids },
                {"Comps #", model.CompsCnt.ToString() },
                {"Comps $", model.Comps },
                {"GC Sold #", model.GCCnt.ToString() },
                {"GC Sold $", model.GCAmt },
                {"Ord Cnt", model.OrdCnt.ToString() },
                {"Open Orders", model.OpenOrders.ToString() },
                {"Remvd Payments", model.RemovedPayments.ToString() },
                {"Gst Cnt", model.GuestCnt.ToString() },
                {"Chk Avg", model.CheckAvg },
                {"PPA", model.PPA },
                {"Clocked In", model.ClockedCnt.ToString() },
                {"Prev Wk Day", model.PrevSales.ToString() },
                {"Prev Wk Day %", model.PrevSalesPct.ToString() },
                {"Same Wk LY %", model.LastYearSalesPct.ToString() },
                {"Remvd Itm $", model.RemvdItmAmt.ToString() },
                {"Remvd Itm #", model.RemvdItmCnt.ToString() },
            };
        }

        public override StoreDetailsPresentationModel Transform(MobileSalesPresentationModel.PresentationSalesObj model)
        {
            return new StoreDetailsPresentationModel
            {
                DetailsDataObjList = new KPIHelper(model).GetKPIList(App.SettingsConfigArray),
                IsCurrentBizDate = DateTime.Parse(model.BizDate) == DateTime.Today
            };
        }
    }
}
