/*
 * Holds a list of inventory count rows plus a status flag, a message and an edit permission.
 * InventoryPresentationModel copies it and adds display text per row.
 */
using DataService;
using System;
using System.Collections.Generic;

namespace Enterprise.Models
{
    public class InventoryModel : IModel, BaseModel
    {
        public class InventoryObj
        {
            public int EntID { get; set; }
            public int InventItmKey { get; set; }
            public string ItmName { get; set; }
            public string ItmNumber { get; set; }
            public string InvUnitAbbr { get; set; }
            public double InvCnt { get; set; }
            public string CatName { get; set; }
            public string GroupName { get; set; }
            /// <summary>
            /// This is not nullable, so a row carries DateTime.MinValue when it has no time.
            /// InventoryPresentationModel shows such a row with a blank count.
            /// </summary>
            public DateTime CountTime { get; set; }
            public string LocName { get; set; }
            public int InventCntKey { get; set; }
            public int LocStkKey { get; set; }
        }

        /// <summary>
        /// Not initialised here, and InventoryPresentationModel's constructor throws if it is null.
        /// </summary>
        public List<InventoryObj> DataObj { get; set; }

        public string Message { get; set; }

        public bool Value { get; set; }

        /// <summary>
        /// Defaults to true, so editing is allowed unless something sets it to false.
        /// </summary>
        public bool CanEdit { get; set; } = true;
    }
}
