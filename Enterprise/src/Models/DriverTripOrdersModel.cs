/*
 * Describes one order on a driver's trip: its identifiers, destination address and coordinates,
 * and customer details. It also holds lifecycle timestamps and timing and lateness values, and
 * inherits the BaseRsp response members.
 */
using Enterprise.Models.Rsp;
using System;
using Utilities;


namespace Enterprise.Models
{
    public class DriverTripOrdersModel : BaseRsp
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
        /// <summary>
        /// The three times are nullable, so an order can leave any of them null instead of using a
        /// placeholder date.
        /// </summary>
        public DateTime? OrdStartTime { get; set; }
        public DateTime? DispatchTime { get; set; }
        public DateTime? DeliveryTime { get; set; }
        public string TakenBy { get; set; }
        public string CustomerPhone { get; set; }
        public int OnRoadTime { get; set; }
        public int OrderElapsedTime { get; set; }
        public int ElapsedDeliveredTime { get; set; }
        /// <summary>
        /// IsLate and AlmostLate are separate flags, and nothing here stops both being true at
        /// once.
        /// </summary>
        public bool IsLate { get; set; }
        public bool AlmostLate { get; set; }
        public string DispatchedDriver { get; set; }
    }
}
