using Enums = Enterprise.Models.Enums;

namespace Enterprise.Models.DriverModels
{
    /// <summary>
    /// A trip order with display-only values added for the driver screens.
    /// </summary>
    public class DriverOrderPresentationModel : DriverTripOrdersModel
    {
        /// <summary>
        /// Copies the source into a new object, so later changes to the source do not show up here.
        /// </summary>
        public DriverOrderPresentationModel(DriverTripOrdersModel driverTripOrdersModel)
        {
            Init(driverTripOrdersModel);
        }

        /// <summary>
        /// Copies every order value from the given trip order.
        /// </summary>
        private void Init(DriverTripOrdersModel source)
        {
            // DriverName and TotalOnRoadTime are not copied and start empty or zero; the caller
            // has to set them.
            this.TripID = source.TripID;
            this.DeliveryOrderID = source.DeliveryOrderID;
            this.DriverKey = source.DriverKey;
            this.OrderNumber = source.OrderNumber;
            this.Lat = source.Lat;
            this.Lon = source.Lon;
            this.StreetAddr = source.StreetAddr;
            this.City = source.City;
            this.State = source.State;
            this.Zip = source.Zip;
            this.CustomerName = source.CustomerName;
            this.OrdStartTime = source.OrdStartTime;
            this.DispatchTime = source.DispatchTime;
            this.DeliveryTime = source.DeliveryTime;
            this.TakenBy = source.TakenBy;
            this.CustomerPhone = source.CustomerPhone;
            this.OnRoadTime = source.OnRoadTime;
            this.OrderElapsedTime = source.OrderElapsedTime;
            this.ElapsedDeliveredTime = source.ElapsedDeliveredTime;
            this.IsLate = source.IsLate;
            this.AlmostLate = source.AlmostLate;
            this.DispatchedDriver = source.DispatchedDriver;
        }

        /// <summary>
        /// Not part of the trip order, so it has to be filled in after construction.
        /// </summary>
        public string DriverName { get; set; }
        /// <summary>
        /// Returns true if the value of DeliveryTime is not Null.
        /// </summary>
        public bool IsDelivered { get { return DeliveryTime.HasValue; } }
        public int TotalOnRoadTime { get; set; }
        /// <summary>
        /// Returns the <c>DateTime DeliveryTime</c> as a string.
        /// Returns an empty string if DeliveryTime is still null.
        /// </summary>
        public string DeliveryTimeReadable
        {
            get
            {
                // Blank rather than a time while the order is undelivered, so that text is the
                // not-delivered signal.
                if (!this.DeliveryTime.HasValue)
                {
                    return "";
                }
                else
                {
                    // Formatted for the current culture, for example 6:45 PM.
                    return this.DeliveryTime.Value.ToShortTimeString();
                }
            }
        }
        /// <summary>
        /// Returns "Delivered" if the Delivery time has already been registered.
        /// Otherwise, returns the Warning Level of the Order as a string.
        /// </summary>
        public string WarningLevelOrDelivered
        {
            get
            {
                // This tests for a non-empty delivery time string, which holds exactly when
                // IsDelivered is true.
                if (this.DeliveryTimeReadable != "")
                {
                    return "Delivered";
                }
                else
                {
                    // The enum name itself is returned, so it will be one of Normal, Caution or
                    // Warning.
                    return GetWarningLevel(IsLate, AlmostLate).ToString();
                }
            }
        }

        /// <summary>
        /// Late takes priority over almost late. If both flags are true the result is Warning; if
        /// neither is set it is Normal.
        /// </summary>
        private Enums.WarningLevels GetWarningLevel(bool isLate, bool almostLate)
        {
            Enums.WarningLevels warningLevel = Enums.WarningLevels.Normal;
            if (isLate)
            {
                warningLevel = Enums.WarningLevels.Warning;
            }
            else if(almostLate)
            {
                warningLevel = Enums.WarningLevels.Caution;
            }

            return warningLevel;
        }

    }
}
