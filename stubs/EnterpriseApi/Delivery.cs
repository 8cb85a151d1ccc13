// Part of the backend stand-in (see Program.cs): a small working replacement for the app's REST server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace EnterpriseApi
{
    /// <summary>
    /// delivery/GetDeliveryDrivers: a store's drivers on a business date with their trips, late
    /// and delivered counts, and the summary KPIs. The trips' times of day are put on the
    /// requested date (any date, as the tracker always asks for today) and read as of now: today
    /// shows what has happened so far, a past day shows the whole day, a later day has no trips yet.
    /// </summary>
    public static class Delivery
    {
        // DriverKPITypeModel.KPITypes
        const int Normal = 0;
        const int Caution = 1;
        const int Warning = 2;

        /// <summary>Minutes before the promise time at which an order is almost late.</summary>
        const int CautionMinutes = 10;

        public class DriversRequest
        {
            public int StoreNumber { get; set; }

            /// <summary>The device's now or today, with its offset; only the date counts.</summary>
            public DateTimeOffset BizDate { get; set; }
        }

        /// <summary>A DriverModel as the app reads it.</summary>
        public class DriverAnswer
        {
            public int EmpKey { get; set; }
            public int AboveStoreID { get; set; }
            public int DeliveryDriverKey { get; set; }
            public string DriverName { get; set; }
            public decimal Lat { get; set; }
            public decimal Lon { get; set; }

            /// <summary>Minutes on the road of the current run (the oldest pending dispatch).</summary>
            public int ElapsedTime { get; set; }

            public int DeliveredCount { get; set; }
            public int PendingOrdersCount { get; set; }
            public int TotalOnRoadTime { get; set; }

            /// <summary>Order-to-door minutes of the delivered orders, summed.</summary>
            public int TotalDeliveryTime { get; set; }

            public int LateCount { get; set; }
            public int OrdCnt { get; set; }
            public List<TripAnswer> Orders { get; set; }
            public int TotalOrderCount { get; set; }

            /// <summary>Normal, Caution or Warning, from the pending orders.</summary>
            public string WarningLevel { get; set; }

            public bool Value { get; set; } = true;
            public string Message { get; set; } = "OK";
        }

        /// <summary>A DriverTripOrdersModel as the app reads it.</summary>
        public class TripAnswer
        {
            public int TripID { get; set; }
            public int DeliveryOrderID { get; set; }
            public int DriverKey { get; set; }
            public int OrderNumber { get; set; }
            public decimal Lat { get; set; }
            public decimal Lon { get; set; }
            public string StreetAddr { get; set; }
            public string City { get; set; }
            public string State { get; set; }
            public string Zip { get; set; }
            public string CustomerName { get; set; }
            public DateTime? OrdStartTime { get; set; }
            public DateTime? DispatchTime { get; set; }

            /// <summary>Null = not delivered yet.</summary>
            public DateTime? DeliveryTime { get; set; }

            public string TakenBy { get; set; }
            public string CustomerPhone { get; set; }

            /// <summary>Minutes from dispatch to delivery (or now); 0 before dispatch.</summary>
            public int OnRoadTime { get; set; }

            /// <summary>Minutes from the order's start to delivery (or now).</summary>
            public int OrderElapsedTime { get; set; }

            /// <summary>Minutes from the order's start to delivery; 0 while not delivered.</summary>
            public int ElapsedDeliveredTime { get; set; }

            /// <summary>Elapsed beyond the promise time (delivered late, or still out and late).</summary>
            public bool IsLate { get; set; }

            /// <summary>Still out and within the last minutes before the promise time.</summary>
            public bool AlmostLate { get; set; }

            public string DispatchedDriver { get; set; }
            public bool Success { get; set; } = true;
            public string Message { get; set; } = "OK";
        }

        public static void Map(WebApplication app, ApiData data)
        {
            Api.Map(app, data, "delivery/GetDeliveryDrivers", GetDeliveryDrivers);
        }

        /// <summary>
        /// The store's drivers, each with the trips started by then; Success false with a message
        /// for a store that is not the user's or has no drivers.
        /// </summary>
        static object GetDeliveryDrivers(ApiRequest request)
        {
            var data = request.Data;
            var body = request.Body<DriversRequest>();
            var store = data.StoresOf(request.User).FirstOrDefault(s => s.ID == body.StoreNumber);
            if (store == null)
            {
                return NoDrivers("Store " + body.StoreNumber + " is not one of your stores");
            }

            // The date as the device sees it; times are read as of now, at most the day's end.
            var date = body.BizDate.Date;
            var asOf = ApiData.Now < date.AddDays(1) ? ApiData.Now : date.AddDays(1);
            var promise = data.Settings.PromiseMinutes;

            var drivers = data.Drivers
                .Where(d => d.StoreID == store.ID)
                .Select(d => MakeDriver(data, d, date, asOf, promise))
                .ToList();
            if (drivers.Count == 0)
            {
                return NoDrivers("No drivers dispatched at " + store.Name + " on " + date.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture));
            }

            var orders = drivers.SelectMany(d => d.Orders).ToList();
            var delivered = orders.Where(o => o.DeliveryTime.HasValue).ToList();
            var pending = orders.Count - delivered.Count;
            var late = orders.Count(o => o.IsLate);
            var averageDelivery = delivered.Count > 0 ? (int)Math.Round(delivered.Average(o => o.ElapsedDeliveredTime)) : 0;

            var kpis = new List<object>
            {
                Kpi("Drivers", drivers.Count.ToString(), Normal),
                Kpi("Drivers Out", drivers.Count(d => d.PendingOrdersCount > 0).ToString(), Normal),
                Kpi("Orders", orders.Count.ToString(), Normal),
                Kpi("Delivered", delivered.Count.ToString(), Normal),
                Kpi("Pending Orders", pending.ToString(), pending > 3 ? Caution : Normal),
                Kpi("Late Orders", late.ToString(), late > 0 ? Warning : Normal),
                Kpi("Avg Delivery Time", delivered.Count > 0 ? averageDelivery + " min" : "-",
                    averageDelivery > promise ? Warning : averageDelivery > promise - CautionMinutes ? Caution : Normal)
            };

            return new { Value = true, Success = true, Message = "OK", Drivers = drivers, KPIs = kpis };
        }

        static DriverAnswer MakeDriver(ApiData data, Driver driver, DateTime date, DateTime asOf, int promise)
        {
            var name = data.Employee(driver.EmpKey)?.Name ?? "";
            var orders = data.Trips
                .Where(t => t.DriverKey == driver.DeliveryDriverKey && ApiData.TimeOn(date, t.OrdStartTime) <= asOf)
                .OrderBy(t => t.OrdStartTime)
                .Select(t => MakeTrip(t, name, date, asOf, promise))
                .ToList();
            var delivered = orders.Where(o => o.DeliveryTime.HasValue).ToList();
            var pending = orders.Where(o => !o.DeliveryTime.HasValue).ToList();

            return new DriverAnswer
            {
                EmpKey = driver.EmpKey,
                AboveStoreID = driver.StoreID,
                DeliveryDriverKey = driver.DeliveryDriverKey,
                DriverName = name,
                Lat = driver.Lat,
                Lon = driver.Lon,
                ElapsedTime = pending.Select(o => o.OnRoadTime).DefaultIfEmpty(0).Max(),
                DeliveredCount = delivered.Count,
                PendingOrdersCount = pending.Count,
                TotalOnRoadTime = orders.Sum(o => o.OnRoadTime),
                TotalDeliveryTime = delivered.Sum(o => o.ElapsedDeliveredTime),
                LateCount = orders.Count(o => o.IsLate),
                OrdCnt = orders.Count,
                Orders = orders,
                TotalOrderCount = orders.Count,
                WarningLevel = pending.Any(o => o.IsLate) ? "Warning" : pending.Any(o => o.AlmostLate) ? "Caution" : "Normal"
            };
        }

        /// <summary>
        /// A trip on the date: dispatch and delivery count only once they have happened by asOf.
        /// </summary>
        static TripAnswer MakeTrip(Trip trip, string driverName, DateTime date, DateTime asOf, int promise)
        {
            var start = ApiData.TimeOn(date, trip.OrdStartTime).Value;
            var dispatch = HappenedBy(ApiData.TimeOn(date, trip.DispatchTime), asOf);
            var delivery = dispatch == null ? null : HappenedBy(ApiData.TimeOn(date, trip.DeliveryTime), asOf);
            var elapsed = Minutes(start, delivery ?? asOf);

            return new TripAnswer
            {
                TripID = trip.TripID,
                DeliveryOrderID = trip.DeliveryOrderID,
                DriverKey = trip.DriverKey,
                OrderNumber = trip.OrderNumber,
                Lat = trip.Lat,
                Lon = trip.Lon,
                StreetAddr = trip.StreetAddr,
                City = trip.City,
                State = trip.State,
                Zip = trip.Zip,
                CustomerName = trip.CustomerName,
                OrdStartTime = start,
                DispatchTime = dispatch,
                DeliveryTime = delivery,
                TakenBy = trip.TakenBy,
                CustomerPhone = trip.CustomerPhone,
                OnRoadTime = dispatch == null ? 0 : Minutes(dispatch.Value, delivery ?? asOf),
                OrderElapsedTime = elapsed,
                ElapsedDeliveredTime = delivery == null ? 0 : elapsed,
                IsLate = elapsed > promise,
                AlmostLate = delivery == null && elapsed <= promise && elapsed > promise - CautionMinutes,
                DispatchedDriver = driverName
            };
        }

        static DateTime? HappenedBy(DateTime? time, DateTime asOf)
        {
            return time <= asOf ? time : null;
        }

        /// <summary>Whole minutes from one time to a later one (0 if not later).</summary>
        static int Minutes(DateTime from, DateTime to)
        {
            return Math.Max(0, (int)(to - from).TotalMinutes);
        }

        static object Kpi(string name, string value, int type)
        {
            return new { KPIName = name, KPIValue = value, KPIType = type };
        }

        static object NoDrivers(string message)
        {
            return new { Value = false, Success = false, Message = message, Drivers = new object[0], KPIs = new object[0] };
        }
    }
}
