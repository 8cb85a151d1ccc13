/*
 * Turns time-stamped sales rows into three presentation lists, at quarter-hour, half-hour and hour
 * detail. Rows whose minute is a multiple of 15 are kept and then merged in pairs by list
 * position: one pass gives half hours and two passes give hours. Each level is turned into display
 * rows with a 12-hour time label and grouped by that label, so rows that share a label fold into
 * one total. Money travels between these steps as currency strings in the current culture and is
 * parsed back when it is summed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Enterprise.Models;
using Utilities;
using Utilities.Extensions;

namespace Enterprise.Utils.ModelTransformers
{
    class SalesByTimeModelTransformer : ModelTransformer<SalesByTimeModel, SalesByTimePresentationModel>
    {
        /// <summary>
        /// The member values 0 and 1 set how many pairing passes GetCalculatedTotalForTimeInterval
        /// makes: starting from 0 gives two passes, starting from 1 gives one.
        /// </summary>
        public enum TimeInterval
        {
            HourInterval,
            HalfHourInterval,
        }

        public override SalesByTimePresentationModel Transform(SalesByTimeModel model)
        {
            var presModel = new SalesByTimePresentationModel();

            // With no data rows the three lists keep their defaults and only the reflective copy
            // below runs.
            if (model.DataObj != null)
            {
                var quarterHourDataObjList = GetDataListByTimeInterval(model, x => x % 15 == 0);
                var quarterHourDict = TransformSalesObjListToPresentationSalesObjList(quarterHourDataObjList).GroupBy(x => x.Time).ToDictionary(x => x.Key, x => x.ToList());
                // Quarter rows at 10:00, 10:15, 10:30 and 10:45 become half-hour rows at 10:00 and
                // 10:30 here; on the next line a second pass folds them into one hour row at
                // 10:00.
                var halfHourDict = TransformSalesObjListToPresentationSalesObjList(GetCalculatedTotalForTimeInterval((int)TimeInterval.HalfHourInterval, quarterHourDataObjList)).GroupBy(x => x.Time).ToDictionary(x => x.Key, x => x.ToList());
                var hourDict = TransformSalesObjListToPresentationSalesObjList(GetCalculatedTotalForTimeInterval((int)TimeInterval.HourInterval, quarterHourDataObjList)).GroupBy(x => x.Time).ToDictionary(x => x.Key, x => x.ToList());

                presModel.QuarterHourDataObjList = GetTimeListForMultiDays(quarterHourDict);
                presModel.HalfHourDataObjList = GetTimeListForMultiDays(halfHourDict);
                presModel.HourDataObjList = GetTimeListForMultiDays(hourDict);
            }

            ReflectionHelper.FillPropertyValuesFrom(model, presModel);
            return presModel;
        }

        List<SalesByTimePresentationModel.SalesObj> GetTimeListForMultiDays(Dictionary<string, List<SalesByTimePresentationModel.SalesObj>> timesDictionary)
        {
            List<SalesByTimePresentationModel.SalesObj> dataObjList = new List<SalesByTimePresentationModel.SalesObj>();

            foreach (var keyValuePair in timesDictionary)
            {
                SalesByTimePresentationModel.SalesObj obj = new SalesByTimePresentationModel.SalesObj();
                // NetSales arrives as a currency string, so it is parsed back with the currency
                // style in the current culture before it is summed.
                var netSales = keyValuePair.Value.GetSumOfProperty(x => double.Parse(x.NetSales, System.Globalization.NumberStyles.Currency));
                var orderCount = keyValuePair.Value.GetSumOfProperty(x => x.OrdCnt);

                // Each group comes from GroupBy and has at least one entry, and the first entry's
                // store ID stands for the whole group.
                obj.AboveStoreID = keyValuePair.Value[0].AboveStoreID;
                obj.Time = keyValuePair.Key;
                obj.NetSales = netSales.ToString("C", System.Globalization.CultureInfo.CurrentCulture);
                obj.OrdCnt = orderCount;
                obj.VoidCnt = keyValuePair.Value.GetSumOfProperty(x => x.VoidCnt);
                // The average is recomputed from the summed totals instead of averaging the rows'
                // averages, and it is 0 when there are no orders.
                obj.AvgOrder = ((orderCount != 0 ? netSales / orderCount : 0).ToString("C", System.Globalization.CultureInfo.CurrentCulture));

                dataObjList.Add(obj);
            }

            return dataObjList;
        }

        List<SalesByTimePresentationModel.SalesObj> TransformSalesObjListToPresentationSalesObjList(List<SalesByTimeModel.SalesObj> list)
        {
            var presentationList = new List<SalesByTimePresentationModel.SalesObj>();

            foreach (var obj in list)
            {
                var presentationObj = new SalesByTimePresentationModel.SalesObj();
                presentationObj.AboveStoreID = obj.AboveStoreID;
                presentationObj.Time = ChangeSalesTimeToStandard(obj.Hour, obj.Minute);
                presentationObj.NetSales = obj.NetSales.ToString("C", System.Globalization.CultureInfo.CurrentCulture);
                presentationObj.OrdCnt = obj.OrdCnt;
                presentationObj.AvgOrder = obj.AvgOrder.ToString("C", System.Globalization.CultureInfo.CurrentCulture);
                presentationObj.VoidCnt = obj.VoidCnt;

                presentationList.Add(presentationObj);
            }

            return presentationList;
        }

        string ChangeSalesTimeToStandard(int hour, int minute)
        {
            // Worked cases: hour 0 gives 12 AM, 9 gives 9 AM, 12 gives 12 PM, and 13 with minute 5
            // gives 1:05 PM.
            var standardHour = (hour == 0) ? 12 : 0;
            var halfDay = (hour < 12) ? "AM" : "PM";

            if (hour > 12)
            {
                standardHour = hour - 12;
            }

            return string.Format("{0}:{1} {2}", (hour != 0) && (hour <= 12) ? hour : standardHour, minute.ToString("00"), halfDay);
        }

        /// <summary>
        /// Neighbours are merged by list position, not by their times, so adjacent slots must sit
        /// next to each other in the input. An odd last entry passes through alone. Each pass
        /// halves the list, and the merged average is recomputed from the combined totals.
        /// </summary>
        List<SalesByTimeModel.SalesObj> GetCalculatedTotalForTimeInterval(int timeInterval, List<SalesByTimeModel.SalesObj> list)
        {
            var tempList = new List<SalesByTimeModel.SalesObj>();

            // TimeInterval has two names, so an interval of 2 ends the recursion and returns the
            // list as it is.
            if (timeInterval >= Enum.GetNames(typeof(TimeInterval)).Length)
            {
                return list;
            }

            for (int i = 0; i < list.Count; i += 2)
            {
                double netSales;
                int orderCount;
                double avgOrder;
                int voidCount;

                var firstObj = list[i];

                if (i + 1 < list.Count)
                {
                    SalesByTimeModel.SalesObj secondObj = list[i + 1];

                    netSales = firstObj.NetSales + secondObj.NetSales;
                    orderCount = firstObj.OrdCnt + secondObj.OrdCnt;
                    avgOrder = (orderCount != 0) ? netSales / orderCount : 0;
                    voidCount = firstObj.VoidCnt + secondObj.VoidCnt;

                }
                else
                {
                    netSales = list[i].NetSales;
                    orderCount = list[i].OrdCnt;
                    avgOrder = (orderCount != 0) ? netSales / orderCount : 0;
                    voidCount = list[i].VoidCnt;
                }

                // The merged row takes the first entry's time, the start of the longer slot.
                var hour = list[i].Hour;
                var minute = list[i].Minute;

                var obj = new SalesByTimeModel.SalesObj();
                obj.AboveStoreID = list[i].AboveStoreID;
                obj.Hour = hour;
                obj.Minute = minute;
                obj.NetSales = netSales;
                obj.OrdCnt = orderCount;
                obj.AvgOrder = avgOrder;
                obj.VoidCnt = voidCount;

                tempList.Add(obj);

            }

            return GetCalculatedTotalForTimeInterval(timeInterval + 1, tempList);
        }

        /// <summary>
        /// Keeps the rows whose minute passes the predicate, in their original order. With the % 15
        /// test, minutes 0, 15, 30 and 45 pass. The caller checks DataObj for null first.
        /// </summary>
        List<SalesByTimeModel.SalesObj> GetDataListByTimeInterval(SalesByTimeModel model, Predicate<int> timeDivisible)
        {
            var quarterHourTimeList = new List<SalesByTimeModel.SalesObj>();
            foreach (var obj in model.DataObj)
            {
                if (timeDivisible(obj.Minute))
                {
                    quarterHourTimeList.Add(obj);
                }
            }

            return quarterHourTimeList;
        }
    }
}
