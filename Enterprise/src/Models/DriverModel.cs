/*
 * Carries one driver's position, timing counters and trip orders, plus a status flag and a
 * message. It is a flat data model with no behaviour of its own.
 */
using DataService;
using System.Collections.Generic;


namespace Enterprise.Models
{
    public class DriverModel : IModel, BaseModel
    {
        public int EmpKey { get; set; }
        public int AboveStoreID { get; set; }
        public int DeliveryDriverKey { get; set; }
        public string DriverName { get; set; }
        /// <summary>
        /// Coordinates are decimal, which matches the Lat and Lon of each DriverTripOrdersModel in
        /// Orders.
        /// </summary>
        public decimal Lat { get; set; }
        public decimal Lon { get; set; }
        public int ElapsedTime { get; set; }
        public int DeliveredCount { get; set; }
        public int PendingOrdersCount { get; set; }
        public int TotalOnRoadTime { get; set; }
        public int TotalDeliveryTime { get; set; }
        public int LateCount { get; set; }
        public int OrdCnt { get; set; }
        /// <summary>
        /// Nothing here initialises this list, so it may be null and callers must check before
        /// iterating.
        /// </summary>
        public List<DriverTripOrdersModel> Orders { get; set; }
        public int TotalOrderCount { get; set; }

        /// <summary>
        /// Kept as free text, unlike the KPITypes enum used by DriverKPITypeModel.
        /// </summary>
        public string WarningLevel { get; set; }

        public bool Value { get; set; }
        public string Message { get; set; }
    }
}
