/*
 * Text-only form of a driver KPI, with KPIType held as a string instead of the KPITypes enum.
 */
using Enterprise.Models.Rsp;
using Utilities;

namespace Enterprise.Models
{
    public class DriverStatsPresentationModel : BaseRsp
    {
        public string KPIName { get; set; }
        public string KPIValue { get; set; }
        public string KPIType { get; set; }
    }
}
