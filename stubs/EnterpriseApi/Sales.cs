// Part of the backend stand-in (see Program.cs): a small working replacement for the app's REST server.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace EnterpriseApi
{
    /// <summary>
    /// The dashboard (mobile/GetMobileSales/) and the order drill-downs: mobile/GetOrdInfo,
    /// mobile/GetOrdInfoByDayPart, mobile/GetOrdInfoByOrdType and mobile/GetOrderDetails.
    /// Net sales, labor and percentages come from the shared computations in Reports, so the
    /// dashboard's figures equal the reports' for the same store and dates.
    /// </summary>
    public static class Sales
    {
        /// <summary>As the client's Service.OrdInfoType (sent as an int; All is left out).</summary>
        public enum OrdInfoType { All, Closed, Open, OrdMaxAmt, OrdMinAmt }

        class SalesRequest
        {
            public string StartDate { get; set; }
            public string EndDate { get; set; }
            public string PrevStartDate { get; set; }
            public string PrevEndDate { get; set; }
            public decimal OrdMaxAmt { get; set; }
            public decimal OrdMinAmt { get; set; }
        }

        class OrdInfoRequest
        {
            public string StartDate { get; set; }
            public string EndDate { get; set; }
            public int StoreNumber { get; set; }
            public OrdInfoType OrdInfoType { get; set; }
            public decimal OrdMaxAmt { get; set; }
            public decimal OrdMinAmt { get; set; }

            /// <summary>Day part name (ByDayPart) or order type (ByOrdType).</summary>
            public string OrdReqType { get; set; }
        }

        class OrderDetailsRequest
        {
            public int StoreNumber { get; set; }
            public int OrderNumber { get; set; }

            /// <summary>The calendar date of the order's start time.</summary>
            public string BizDate { get; set; }
        }

        public static void Map(WebApplication app, ApiData data)
        {
            Api.Map(app, data, "mobile/GetMobileSales/", GetMobileSales);
            Api.Map(app, data, "mobile/GetOrdInfo", request => OrderList(request,
                (body, order) => IsOfInfoType(request.Data, body.OrdInfoType, body.OrdMaxAmt, body.OrdMinAmt, order)));
            Api.Map(app, data, "mobile/GetOrdInfoByDayPart", request => OrderList(request,
                (body, order) => !order.IsVoid && string.Equals(order.DayPart, body.OrdReqType, StringComparison.OrdinalIgnoreCase)));
            Api.Map(app, data, "mobile/GetOrdInfoByOrdType", request => OrderList(request,
                (body, order) => !order.IsVoid && string.Equals(order.OrdType, body.OrdReqType, StringComparison.OrdinalIgnoreCase)));
            Api.Map(app, data, "mobile/GetOrderDetails", GetOrderDetails);
        }

        #region Dashboard

        /// <summary>
        /// One row per store of the user that has orders in StartDate..EndDate. A store without
        /// orders in the range gets no row, so a range without any sales answers DataObj [] (the
        /// dashboard's "no data" state).
        /// </summary>
        static object GetMobileSales(ApiRequest request)
        {
            var data = request.Data;
            var body = request.Body<SalesRequest>();
            var start = Api.ParseDate(body.StartDate);
            var end = Api.ParseDate(body.EndDate) ?? start;
            if (start == null)
            {
                return Fail("StartDate is missing or not MM-dd-yyyy", new object[0]);
            }
            var prevStart = Api.ParseDate(body.PrevStartDate);
            var prevEnd = Api.ParseDate(body.PrevEndDate) ?? prevStart;
            var now = ApiData.Now;

            var rows = new List<object>();
            foreach (var store in data.StoresOf(request.User))
            {
                var ids = new[] { store.ID };
                var orders = Reports.OrdersOf(data, ids, start.Value, end.Value);
                if (orders.Count == 0)
                {
                    continue;
                }
                var sold = orders.Where(o => !o.IsVoid).ToList();
                var voided = orders.Where(o => o.IsVoid).ToList();
                var comps = sold.SelectMany(o => o.Adj).Where(a => a.Type == "Comp").ToList();
                var days = data.StoreDays.Where(d => d.StoreID == store.ID && d.BizDate >= start && d.BizDate <= end).ToList();
                var punches = Reports.PunchesOf(data, ids, start.Value, end.Value);

                var netSales = Reports.NetSales(orders);
                var ordCnt = sold.Count;
                var guestCnt = sold.Sum(o => o.GuestCount);
                var laborAmt = Reports.LaborAmt(data, punches, now);
                var prevSales = prevStart == null ? 0 : Reports.NetSales(Reports.OrdersOf(data, ids, prevStart.Value, prevEnd.Value));
                var lastYearSales = Reports.NetSales(Reports.OrdersOf(data, ids, start.Value.AddDays(-364), end.Value.AddDays(-364)));
                // One of the two thresholds is posted: OrdMinAmt counts the orders above it,
                // otherwise OrdMaxAmt (or the default) counts the orders below it.
                var byMin = body.OrdMinAmt > 0;

                rows.Add(new
                {
                    BizDate = start.Value,
                    AboveStoreID = store.ID,
                    Store = new
                    {
                        StoreID = store.ID,
                        store.CorporateID,
                        StoreName = store.Name,
                        store.Temp,
                        store.Weather,
                        store.IconUrl,
                        store.GroupName,
                        store.GroupID,
                        store.ParentGrpID
                    },
                    NetSales = netSales,
                    LaborAmt = laborAmt,
                    LaborPct = Reports.Percent(laborAmt, netSales),
                    OrdCnt = ordCnt,
                    Voids = voided.Sum(o => o.Amount),
                    VoidCnt = voided.Count,
                    LastUpdated = orders.Max(o => o.OrdStartTime),
                    GuestCnt = guestCnt,
                    LastYearSales = lastYearSales,
                    CheckAvg = ordCnt == 0 ? 0 : Math.Round(netSales / ordCnt, 2),
                    PPA = guestCnt == 0 ? 0 : Math.Round(netSales / guestCnt, 2),
                    // Open punches; for a range that has ended, everyone who punched in it.
                    ClockedCnt = punches.Where(p => p.OutTime == null || end.Value < now.Date).Select(p => p.EmpKey).Distinct().Count(),
                    Comps = comps.Sum(a => -a.Amount),
                    CompsCnt = comps.Count,
                    GCCnt = days.Sum(d => d.GCCnt),
                    GCAmt = days.Sum(d => d.GCAmt),
                    OpenOrders = orders.Count(o => IsOfInfoType(data, OrdInfoType.Open, 0, 0, o)),
                    RemovedPayments = days.Sum(d => d.RemovedPayments),
                    RemovedAmt = days.Sum(d => d.RemovedAmt),
                    PrevSales = prevSales,
                    PrevSalesPct = Reports.Percent(netSales - prevSales, prevSales),
                    LastYearSalesPct = Reports.Percent(netSales - lastYearSales, lastYearSales),
                    RemvdItmAmt = days.Sum(d => d.RemvdItmAmt),
                    RemvdItmCnt = days.Sum(d => d.RemvdItmCnt),
                    Payouts = days.Sum(d => d.Payouts),
                    OverShort = days.Sum(d => d.OverShort),
                    MaxOrdCnt = byMin ? 0 : orders.Count(o => IsOfInfoType(data, OrdInfoType.OrdMaxAmt, body.OrdMaxAmt, 0, o)),
                    MinOrdCnt = byMin ? orders.Count(o => IsOfInfoType(data, OrdInfoType.OrdMinAmt, 0, body.OrdMinAmt, o)) : 0
                });
            }

            return new { Value = true, Success = true, Message = rows.Count > 0 ? "OK" : "No sales for these dates", DataObj = rows };
        }

        #endregion

        #region Orders

        /// <summary>
        /// The GetOrdInfo filter, also used for the dashboard's OpenOrders, MaxOrdCnt and
        /// MinOrdCnt so the counts equal the lists: Closed/Open by status; OrdMaxAmt: sales with
        /// Amount below the posted amount (Settings.OrdMaxAmt when left out); OrdMinAmt: sales
        /// with Amount above the posted amount; All: every order.
        /// </summary>
        static bool IsOfInfoType(ApiData data, OrdInfoType type, decimal ordMaxAmt, decimal ordMinAmt, Order order)
        {
            switch (type)
            {
                case OrdInfoType.Closed:
                    return order.Status == "Closed";
                case OrdInfoType.Open:
                    return order.Status == "Open";
                case OrdInfoType.OrdMaxAmt:
                    return !order.IsVoid && order.Amount < (ordMaxAmt > 0 ? ordMaxAmt : data.Settings.OrdMaxAmt);
                case OrdInfoType.OrdMinAmt:
                    return !order.IsVoid && order.Amount > ordMinAmt;
                default:
                    return true;
            }
        }

        /// <summary>
        /// The order lists (an OrderModel): the posted store's orders in StartDate..EndDate that
        /// pass the filter, one row each. The store must be one of the user's.
        /// </summary>
        static object OrderList(ApiRequest request, Func<OrdInfoRequest, Order, bool> filter)
        {
            var data = request.Data;
            var body = request.Body<OrdInfoRequest>();
            var start = Api.ParseDate(body.StartDate);
            var end = Api.ParseDate(body.EndDate) ?? start;
            if (start == null)
            {
                return Fail("StartDate is missing or not MM-dd-yyyy", new object[0]);
            }
            if (!IsUsersStore(request, body.StoreNumber))
            {
                return Fail("Unknown store " + body.StoreNumber, new object[0]);
            }

            var rows = Reports.OrdersOf(data, new[] { body.StoreNumber }, start.Value, end.Value)
                .Where(o => filter(body, o))
                .Select(o => new
                {
                    o.OrdNumber,
                    o.OrdStartTime,
                    o.Employee,
                    ActiveTotal = o.Amount,
                    // "Open", "Closed" or "Void"; the client shows only "Closed" in green.
                    OrdInfo = o.Status
                })
                .ToList();
            return new { Value = true, Success = true, Message = rows.Count > 0 ? "OK" : "No orders", DataObj = rows };
        }

        /// <summary>
        /// One order (an OrderDetailsModel): found by store, order number and the calendar date
        /// of its start time. Not found still answers one empty detail, as the client reads
        /// DataObj[0] and its three lists.
        /// </summary>
        static object GetOrderDetails(ApiRequest request)
        {
            var body = request.Body<OrderDetailsRequest>();
            var date = Api.ParseDate(body.BizDate);
            var order = IsUsersStore(request, body.StoreNumber)
                ? request.Data.Orders.FirstOrDefault(o => o.StoreID == body.StoreNumber && o.OrdNumber == body.OrderNumber && o.OrdStartTime.Date == date)
                : null;
            if (order == null)
            {
                var empty = new object[0];
                return Fail("Order " + body.OrderNumber + " not found",
                    new[] { new { OrdNumber = body.OrderNumber, OrdType = "", Items = empty, Cpns = empty, Adj = empty } });
            }

            var detail = new
            {
                AboveStoreID = order.StoreID,
                order.OrdNumber,
                order.OrdType,
                order.SubTotal,
                order.Tax,
                order.DlvyFee,
                order.Amount,
                order.GuestCount,
                Items = order.Items.Select(LineItem).ToList(),
                Cpns = order.Cpns.Select(c => new { c.Name, c.Amount, Type = "Coupon" }).ToList(),
                Adj = order.Adj.Select(a => new { a.Name, a.Amount, a.Type }).ToList()
            };
            return new { Value = true, Success = true, Message = "OK", DataObj = new[] { detail } };
        }

        /// <summary>
        /// An order line with its options (Amount = price * Qty, options apart).
        /// </summary>
        static object LineItem(OrderLine line)
        {
            return new
            {
                line.EntID,
                line.Name,
                line.Amount,
                line.Qty,
                Type = line.Category,
                Options = line.Options.Select(LineItem).ToList()
            };
        }

        #endregion

        static bool IsUsersStore(ApiRequest request, int storeId)
        {
            return request.User.StoreIds.Contains(storeId);
        }

        /// <summary>
        /// A logical failure with the list the client iterates.
        /// </summary>
        static object Fail(string message, object dataObj)
        {
            return new { Value = false, Success = false, Message = message, DataObj = dataObj };
        }
    }
}
