/*
 * Carries a store number and business date as request parameters.
 */
using System;

namespace Enterprise.Models.Req
{
    public class DeliveryDriverReq
    {
        public int StoreNumber { get; set; }
        public DateTime BizDate { get; set; }
    }
}
