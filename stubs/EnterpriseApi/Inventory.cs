// Part of the backend stand-in (see Program.cs): a small working replacement for the app's REST server.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace EnterpriseApi
{
    /// <summary>
    /// inventory/GetInventItems and inventory/SaveInventCounts: a store's items for a count type
    /// with their count on a date, and saving those counts. There is one count per store, item,
    /// count type and date; saved counts replace earlier ones in memory and show up in later
    /// answers. Weekly counts (type 1) are dated on the week start, monthly ones (type 2) on the
    /// month end, as the options screen offers them; the date is matched as sent.
    /// </summary>
    public static class Inventory
    {
        public class ItemsRequest
        {
            public int StoreNumber { get; set; }
            public int CountID { get; set; }
            public string BizDate { get; set; }
        }

        public class SaveRequest
        {
            public List<CountEntry> InventoryCountTypeList { get; set; } = new List<CountEntry>();
            public bool IsWeekEnd { get; set; }
        }

        public class CountEntry
        {
            public int EntID { get; set; }
            public int AboveStoreID { get; set; }
            public int InvItmKey { get; set; }
            public int InvCntType { get; set; }
            public double InvCnt { get; set; }
            public string InvCntDate { get; set; }
            public string InvCntBy { get; set; }
        }

        public static void Map(WebApplication app, ApiData data)
        {
            Api.Map(app, data, "inventory/GetInventItems", GetInventItems);
            Api.Map(app, data, "inventory/SaveInventCounts", SaveInventCounts);
        }

        /// <summary>
        /// The store's items counted in the count type, each with its count for the date if one
        /// was taken (InvCnt, CountTime, InventCntKey); otherwise InvCnt 0 and CountTime
        /// 0001-01-01, which the app shows as blank.
        /// </summary>
        static object GetInventItems(ApiRequest request)
        {
            var body = request.Body<ItemsRequest>();
            var data = request.Data;
            var date = Api.ParseDate(body.BizDate);
            if (date == null || !IsUserStore(request, body.StoreNumber))
            {
                return new { Value = false, Success = false, Message = date == null ? "Invalid date" : "Store not found", CanEdit = false, DataObj = new object[0] };
            }

            var items = data.InventoryItems
                .Where(i => i.Stores.Contains(body.StoreNumber) && i.CountTypes.Contains(body.CountID))
                .Select(i =>
                {
                    var count = FindCount(data, body.StoreNumber, i.InventItmKey, body.CountID, date.Value);
                    return new
                    {
                        i.EntID,
                        i.InventItmKey,
                        i.ItmName,
                        i.ItmNumber,
                        i.InvUnitAbbr,
                        InvCnt = count?.InvCnt ?? 0,
                        i.CatName,
                        i.GroupName,
                        CountTime = count?.CountTime ?? DateTime.MinValue,
                        i.LocName,
                        InventCntKey = count?.InventCntKey ?? 0,
                        i.LocStkKey
                    };
                }).ToList();

            request.User.Config.TryGetValue("CAN_EDIT_INV", out var canEdit);
            return new
            {
                Value = true,
                Success = true,
                Message = items.Count == 0 ? "No items for this count type" : "OK",
                CanEdit = string.Equals(canEdit?.Trim(), "true", StringComparison.OrdinalIgnoreCase),
                DataObj = items
            };
        }

        /// <summary>
        /// Inserts or replaces one count per (store, item, count type, date) with CountTime now;
        /// answers one sync row per count. Nothing is saved if any entry has a bad date or a store
        /// that is not the user's.
        /// </summary>
        static object SaveInventCounts(ApiRequest request)
        {
            var body = request.Body<SaveRequest>();
            var data = request.Data;
            var entries = body.InventoryCountTypeList ?? new List<CountEntry>();
            string error = null;
            if (entries.Count == 0)
            {
                error = "No counts to save";
            }
            else if (entries.Any(e => Api.ParseDate(e.InvCntDate) == null))
            {
                error = "Invalid count date";
            }
            else if (entries.Any(e => !IsUserStore(request, e.AboveStoreID)))
            {
                error = "Store not found";
            }
            if (error != null)
            {
                return new { Value = false, Success = false, Message = error, DataObj = new object[0] };
            }

            var now = ApiData.Now;
            var rows = new List<object>();
            foreach (var entry in entries)
            {
                var date = Api.ParseDate(entry.InvCntDate).Value;
                var count = FindCount(data, entry.AboveStoreID, entry.InvItmKey, entry.InvCntType, date);
                var operation = "UPDATE";
                if (count == null)
                {
                    operation = "INSERT";
                    count = new InventoryCount
                    {
                        InventCntKey = data.InventoryCounts.Select(c => c.InventCntKey).DefaultIfEmpty(0).Max() + 1,
                        StoreID = entry.AboveStoreID,
                        InvItmKey = entry.InvItmKey,
                        InvCntType = entry.InvCntType,
                        InvCntDate = date
                    };
                    data.InventoryCounts.Add(count);
                }
                count.InvCnt = entry.InvCnt;
                count.CountTime = now;
                count.InvCntBy = entry.InvCntBy ?? request.User.Email;
                count.IsWeekEnd = body.IsWeekEnd;

                rows.Add(new
                {
                    entry.EntID,
                    EntKey = entry.InvItmKey,
                    Operation = operation,
                    StoreID = entry.AboveStoreID,
                    SyncStatus = 1,
                    TableKey = count.InventCntKey,
                    TableName = "InventoryCount"
                });
            }
            return new { Value = true, Success = true, Message = rows.Count + " counts saved", DataObj = rows };
        }

        static bool IsUserStore(ApiRequest request, int storeId)
        {
            return request.User.StoreIds.Contains(storeId);
        }

        static InventoryCount FindCount(ApiData data, int storeId, int itemKey, int countType, DateTime date)
        {
            return data.InventoryCounts.FirstOrDefault(c => c.StoreID == storeId && c.InvItmKey == itemKey
                && c.InvCntType == countType && c.InvCntDate.Date == date.Date);
        }
    }
}
