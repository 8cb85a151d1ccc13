/*
 * Holds one driver KPI: its name, a text value and a severity level.
 */
namespace Enterprise.Models
{
    public class DriverKPITypeModel
    {
        /// <summary>
        /// The levels are Normal, Caution and Warning, in that order.
        /// </summary>
        public enum KPITypes { Normal, Caution, Warning };

        public string KPIName { get; set; }
        public string KPIValue { get; set; }
        public KPITypes KPIType { get; set; }
    }
}
