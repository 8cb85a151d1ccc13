// Part of the backend stand-in (see Program.cs): a small working replacement for the app's REST server.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace EnterpriseApi
{
    /// <summary>
    /// The sales and labor reports: sales by quarter hour, order type, day part and category;
    /// labor by labor type and per employee; stores ranked by net sales or labor %.
    /// Net sales = the order's Net (item subtotal + coupons + adjustments) of the orders that are
    /// not void. Labor = LaborOf each punch, paid as payroll pays it.
    /// </summary>
    public static class Reports
    {
        public const string BadDates = "StartDate and EndDate (MM-dd-yyyy) are required";

        public static void Map(WebApplication app, ApiData data)
        {
            Api.Map(app, data, "reports/GetSalesDataByTime/", SalesByTime);
            Api.Map(app, data, "reports/GetSalesByOrdType/", SalesByOrdType);
            Api.Map(app, data, "reports/GetSalesDataByDayPart", SalesByDayPart);
            Api.Map(app, data, "reports/GetSalesByCategory", SalesByCategory);
            Api.Map(app, data, "mobile/GetLaborByLaborType/", LaborByLaborType);
            Api.Map(app, data, "reports/GetLaborBreakdown/", LaborBreakdown);
            Api.Map(app, data, "reports/GetTopNetSalesLabor", TopNetSalesLabor);
        }

        /// <summary>
        /// The body of every report: dates, the stores (absent for GetTopNetSalesLabor) and the
        /// ranking type (absent = 0).
        /// </summary>
        public class ReportRequest
        {
            public string StartDate { get; set; }
            public string EndDate { get; set; }
            public List<StoreNumber> StoreNumbers { get; set; } = new List<StoreNumber>();
            public int Type { get; set; }
        }

        public class StoreNumber
        {
            public int ID { get; set; }
        }

        #region Shared computations

        /// <summary>
        /// Orders (void ones included) of the stores with BizDate in from..to, by store, date and
        /// order number.
        /// </summary>
        public static List<Order> OrdersOf(ApiData data, ICollection<int> storeIds, DateTime from, DateTime to)
        {
            return data.Orders.Where(o => storeIds.Contains(o.StoreID) && o.BizDate >= from && o.BizDate <= to).ToList();
        }

        /// <summary>
        /// Punches of the stores with BizDate in from..to.
        /// </summary>
        public static List<Punch> PunchesOf(ApiData data, ICollection<int> storeIds, DateTime from, DateTime to)
        {
            return data.Punches.Where(p => storeIds.Contains(p.StoreID) && p.BizDate >= from && p.BizDate <= to).ToList();
        }

        /// <summary>
        /// Net sales of the orders: Σ Net of the orders that are not void.
        /// </summary>
        public static decimal NetSales(IEnumerable<Order> orders)
        {
            return orders.Where(o => !o.IsVoid).Sum(o => o.Net);
        }

        /// <summary>
        /// Hours and cost of a punch as payroll pays them (Payroll.PayOf), after the employee's
        /// earlier punches of its payroll week (starting on the store's WeekStartDay, 2 = Sunday).
        /// </summary>
        public static (double Hours, decimal Amount) LaborOf(ApiData data, Punch punch, DateTime now)
        {
            var weekStart = Payroll.WeekStart(punch.BizDate, (DayOfWeek)(data.Store(punch.StoreID).WeekStartDay - 2));

            // Punches are numbered by date and in-time, so the employee's earlier punches of the
            // week have smaller TCKeys.
            var before = data.Punches
                .Where(p => p.EmpKey == punch.EmpKey && p.BizDate >= weekStart && p.TCKey < punch.TCKey)
                .Sum(p => PayOf(data, p, now).Hours);
            var pay = PayOf(data, punch, now, before);
            return (pay.Hours, (decimal)pay.Amount);
        }

        static (double Hours, double Regular, double Overtime, double Amount) PayOf(ApiData data, Punch punch, DateTime now, double weekHours = 0)
        {
            return Payroll.PayOf(punch, Payroll.EndOf(punch, now, data.Settings.CloseHour), weekHours);
        }

        /// <summary>
        /// Σ labor cost of the punches.
        /// </summary>
        public static decimal LaborAmt(ApiData data, IEnumerable<Punch> punches, DateTime now)
        {
            return punches.Sum(p => LaborOf(data, p, now).Amount);
        }

        /// <summary>
        /// part / whole * 100, rounded to 2; 0 when whole is 0 (labor % of net sales, share of
        /// sales).
        /// </summary>
        public static double Percent(decimal part, decimal whole)
        {
            return whole == 0 ? 0 : (double)Math.Round(part / whole * 100, 2);
        }

        static decimal Average(decimal sales, int count)
        {
            return count == 0 ? 0 : Math.Round(sales / count, 2);
        }

        /// <summary>
        /// The request's dates and stores; false when a date is missing or unreadable.
        /// </summary>
        static bool Read(ApiRequest request, out ReportRequest body, out DateTime from, out DateTime to, out HashSet<int> storeIds)
        {
            body = request.Body<ReportRequest>();
            var start = Api.ParseDate(body.StartDate);
            var end = Api.ParseDate(body.EndDate);
            from = start ?? default;
            to = end ?? default;
            storeIds = (body.StoreNumbers ?? new List<StoreNumber>()).Select(s => s.ID).ToHashSet();
            return start != null && end != null;
        }

        static object Answer(object dataObj)
        {
            return new { Value = true, Success = true, Message = "OK", DataObj = dataObj };
        }

        static object Failure(string message)
        {
            return new { Value = false, Success = false, Message = message, DataObj = new object[0] };
        }

        #endregion

        #region Sales

        /// <summary>
        /// reports/GetSalesDataByTime/: for each store and date with orders, one row per quarter
        /// hour from Settings.OpenHour to CloseHour, zeros included, sorted by store, date and time
        /// (the client pairs neighbouring rows into half hours and hours).
        /// </summary>
        static object SalesByTime(ApiRequest request)
        {
            if (!Read(request, out _, out var from, out var to, out var storeIds))
            {
                return Failure(BadDates);
            }
            var settings = request.Data.Settings;
            var rows = OrdersOf(request.Data, storeIds, from, to)
                .GroupBy(o => (o.StoreID, o.BizDate))
                .OrderBy(g => g.Key.StoreID).ThenBy(g => g.Key.BizDate)
                .SelectMany(day => Enumerable.Range(settings.OpenHour * 4, (settings.CloseHour - settings.OpenHour) * 4).Select(quarter =>
                {
                    var orders = day.Where(o => (int)(o.OrdStartTime.TimeOfDay.TotalMinutes / 15) == quarter).ToList();
                    var netSales = NetSales(orders);
                    var ordCnt = orders.Count(o => !o.IsVoid);
                    return new
                    {
                        AboveStoreID = day.Key.StoreID,
                        BizDate = day.Key.BizDate,
                        Hour = quarter / 4,
                        Minute = quarter % 4 * 15,
                        NetSales = netSales,
                        OrdCnt = ordCnt,
                        AvgOrder = Average(netSales, ordCnt),
                        VoidCnt = orders.Count(o => o.IsVoid)
                    };
                }))
                .ToList();
            return Answer(rows);
        }

        /// <summary>
        /// reports/GetSalesByOrdType/: one row per store, date and order type (void orders left
        /// out); OrdPct is the type's share of that store-day's net sales.
        /// </summary>
        static object SalesByOrdType(ApiRequest request)
        {
            if (!Read(request, out _, out var from, out var to, out var storeIds))
            {
                return Failure(BadDates);
            }
            var rows = OrdersOf(request.Data, storeIds, from, to)
                .Where(o => !o.IsVoid)
                .GroupBy(o => (o.StoreID, o.BizDate))
                .OrderBy(g => g.Key.StoreID).ThenBy(g => g.Key.BizDate)
                .SelectMany(day =>
                {
                    var dayNet = NetSales(day);
                    return day.GroupBy(o => o.OrdType)
                        .Select(type =>
                        {
                            var ordAmt = NetSales(type);
                            return new
                            {
                                AboveStoreID = day.Key.StoreID,
                                BizDate = day.Key.BizDate,
                                OrdType = type.Key,
                                OrdCnt = type.Count(),
                                OrdAmt = ordAmt,
                                OrdPct = Percent(ordAmt, dayNet)
                            };
                        })
                        .OrderByDescending(r => r.OrdAmt);
                })
                .ToList();
            return Answer(rows);
        }

        /// <summary>
        /// reports/GetSalesDataByDayPart: one row per store, date and day part (in day-part
        /// order) that has orders; void orders count only in VoidCnt.
        /// </summary>
        static object SalesByDayPart(ApiRequest request)
        {
            if (!Read(request, out _, out var from, out var to, out var storeIds))
            {
                return Failure(BadDates);
            }
            var partOrder = request.Data.DayParts.Select(p => p.Name).ToList();
            var rows = OrdersOf(request.Data, storeIds, from, to)
                .GroupBy(o => (o.StoreID, o.BizDate, o.DayPart))
                .OrderBy(g => g.Key.StoreID).ThenBy(g => g.Key.BizDate).ThenBy(g => partOrder.IndexOf(g.Key.DayPart))
                .Select(part =>
                {
                    var netSales = NetSales(part);
                    var ordCnt = part.Count(o => !o.IsVoid);
                    return new
                    {
                        AboveStoreID = part.Key.StoreID,
                        BizDate = part.Key.BizDate,
                        DayPart = part.Key.DayPart,
                        NetSales = netSales,
                        OrdCnt = ordCnt,
                        AvgOrder = Average(netSales, ordCnt),
                        VoidCnt = part.Count(o => o.IsVoid)
                    };
                })
                .ToList();
            return Answer(rows);
        }

        /// <summary>
        /// reports/GetSalesByCategory: the item lines (options counted with their item) of the
        /// orders that are not void, per store and item category. An order's coupons and
        /// adjustments are shared among its lines in proportion to their amount, in cents, the
        /// last line taking the remainder, so NetSales adds up to the order's net.
        /// </summary>
        static object SalesByCategory(ApiRequest request)
        {
            if (!Read(request, out _, out var from, out var to, out var storeIds))
            {
                return Failure(BadDates);
            }
            var lines = new List<(int StoreID, string Category, decimal Total, decimal Discount)>();
            foreach (var order in OrdersOf(request.Data, storeIds, from, to).Where(o => !o.IsVoid))
            {
                var discount = order.SubTotal - order.Net;
                var left = discount;
                for (int i = 0; i < order.Items.Count; i++)
                {
                    var item = order.Items[i];
                    var share = i == order.Items.Count - 1 || order.SubTotal == 0
                        ? left
                        : Math.Round(discount * item.Total / order.SubTotal, 2);
                    left -= share;
                    lines.Add((order.StoreID, item.Category, item.Total, share));
                }
            }

            var rows = lines
                .GroupBy(l => (l.StoreID, l.Category))
                .Select(g => new
                {
                    AboveStoreID = g.Key.StoreID,
                    ReportCatName = g.Key.Category,
                    TotalSales = g.Sum(l => l.Total),
                    NetSales = g.Sum(l => l.Total - l.Discount),
                    Discounts = g.Sum(l => l.Discount)
                })
                .OrderBy(r => r.AboveStoreID).ThenByDescending(r => r.TotalSales)
                .ToList();
            return Answer(rows);
        }

        #endregion

        #region Labor

        /// <summary>
        /// mobile/GetLaborByLaborType/: the punches of the stores and dates per labor type:
        /// employees, hours, cost and cost as a percentage of the same stores' net sales.
        /// </summary>
        static object LaborByLaborType(ApiRequest request)
        {
            if (!Read(request, out _, out var from, out var to, out var storeIds))
            {
                return Failure(BadDates);
            }
            var data = request.Data;
            var now = ApiData.Now;
            var netSales = NetSales(OrdersOf(data, storeIds, from, to));
            var rows = PunchesOf(data, storeIds, from, to)
                .Select(p => (Punch: p, Labor: LaborOf(data, p, now)))
                .GroupBy(x => x.Punch.LaborTypeName)
                .Select(g =>
                {
                    var amount = g.Sum(x => x.Labor.Amount);
                    return new
                    {
                        LaborType = g.Key,
                        EmpCnt = g.Select(x => x.Punch.EmpKey).Distinct().Count(),
                        Hours = Math.Round(g.Sum(x => x.Labor.Hours), 2),
                        Amt = amount,
                        LaborPct = Percent(amount, netSales)
                    };
                })
                .OrderByDescending(r => r.Amt)
                .ToList();
            return Answer(rows);
        }

        /// <summary>
        /// reports/GetLaborBreakdown/: the punches of the stores and dates per store, employee and
        /// labor type, with hours and cost (the client adds the % of net sales).
        /// </summary>
        static object LaborBreakdown(ApiRequest request)
        {
            if (!Read(request, out _, out var from, out var to, out var storeIds))
            {
                return Failure(BadDates);
            }
            var data = request.Data;
            var now = ApiData.Now;
            var rows = PunchesOf(data, storeIds, from, to)
                .Select(p => (Punch: p, Labor: LaborOf(data, p, now)))
                .GroupBy(x => (x.Punch.StoreID, x.Punch.EmpKey, x.Punch.LaborTypeName))
                .OrderBy(g => g.Key.StoreID).ThenBy(g => g.Key.EmpKey).ThenBy(g => g.Key.LaborTypeName)
                .Select(g => new
                {
                    AboveStoreID = g.Key.StoreID.ToString(),
                    EmployeeName = data.Employee(g.Key.EmpKey).Name,
                    LaborType = g.Key.LaborTypeName,
                    Hrs = (decimal)Math.Round(g.Sum(x => x.Labor.Hours), 2),
                    LaborAmt = g.Sum(x => x.Labor.Amount)
                })
                .ToList();
            return Answer(rows);
        }

        /// <summary>
        /// reports/GetTopNetSalesLabor: the user's stores over the dates with net sales, labor
        /// and labor %, ranked by Type (1 net sales highest first, 0 lowest first, 3 labor %
        /// highest first, 2 lowest first), at most 20.
        /// </summary>
        static object TopNetSalesLabor(ApiRequest request)
        {
            if (!Read(request, out var body, out var from, out var to, out _))
            {
                return Failure(BadDates);
            }
            var data = request.Data;
            var now = ApiData.Now;
            var stores = data.StoresOf(request.User).Select(store =>
            {
                var ids = new[] { store.ID };
                var netSales = NetSales(OrdersOf(data, ids, from, to));
                var laborAmt = LaborAmt(data, PunchesOf(data, ids, from, to), now);
                return new
                {
                    AboveStoreID = store.ID,
                    StoreName = store.Name,
                    NetSales = netSales,
                    LaborAmt = laborAmt,
                    LaborPct = Percent(laborAmt, netSales)
                };
            });

            var ranked = body.Type switch
            {
                1 => stores.OrderByDescending(s => s.NetSales),
                2 => stores.OrderBy(s => s.LaborPct),
                3 => stores.OrderByDescending(s => s.LaborPct),
                _ => stores.OrderBy(s => s.NetSales)
            };
            return Answer(ranked.Take(20).ToList());
        }

        #endregion
    }
}
