/*
 * Copies an InventoryModel and builds InventoryList, with one presentation row per DataObj entry.
 * Each row carries a DisplayCount string, and CanNotEdit returns the inverse of CanEdit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Enterprise.Models
{
    public class InventoryPresentationModel : InventoryModel
    {
        /// <summary>
        /// Hides the base nested InventoryObj name, so InventoryList holds this derived type while
        /// DataObj keeps the base rows.
        /// </summary>
        public class InventoryObj : Models.InventoryModel.InventoryObj
        {
            /// <summary>
            /// Copies each base field by hand, so a field added to the base row must be added here
            /// too or it stays at its default.
            /// </summary>
            public InventoryObj(Models.InventoryModel.InventoryObj model)
            {
                CountTime = model.CountTime;
                CatName = model.CatName;
                InvCnt = model.InvCnt;
                InventCntKey = model.InventCntKey;
                InventItmKey = model.InventItmKey;
                InvUnitAbbr = model.InvUnitAbbr;
                EntID = model.EntID;
                GroupName = model.GroupName;
                ItmName = model.ItmName;
                ItmNumber = model.ItmNumber;
                LocName = model.LocName;
                LocStkKey = model.LocStkKey;
            }

            public string DisplayCount { get; set; }
        }

        public InventoryPresentationModel(InventoryModel model)
        {
            // The list is shared by reference, not copied, so a change made through either model
            // affects the same list.
            DataObj = model.DataObj;
            Value = model.Value;
            Message = model.Message;
            CanEdit = model.CanEdit;
            // Throws if DataObj is null. A row with CountTime equal to DateTime.MinValue and
            // InvCnt 5 gets DisplayCount "", while the same row with a real time gets "5" under
            // the current culture.
            InventoryList = DataObj.Select(x => new InventoryPresentationModel.InventoryObj(x)
            {
                DisplayCount = (x.CountTime != DateTime.MinValue) ? x.InvCnt.ToString() : "",
            })
            .ToList();
        }

        public List<InventoryObj> InventoryList { get; set; }

        /// <summary>
        /// Computed on every read from CanEdit, so it needs no separate setting.
        /// </summary>
        public bool CanNotEdit
        {
            get
            {
                return !CanEdit;
            }
        }
    }
}
