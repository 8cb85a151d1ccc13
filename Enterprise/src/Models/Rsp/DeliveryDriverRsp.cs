/*
 * Extends BaseRsp with driver and KPI-type lists, both null until assigned.
 */
using Enterprise.Utils;
using System.Collections.Generic;

namespace Enterprise.Models.Rsp
{
    public class DeliveryDriverRsp : BaseRsp
    {
        public List<DriverModel> Drivers { get; set; }
        public List<DriverKPITypeModel> KPIs { get; set; }
    }
}
