/*
 * Turns a sales model's per-store rows into display strings and a flattened, indented list of
 * store-group totals. Transform formats every store row, groups the stores by group ID into
 * GroupNode objects, and links those nodes under a synthetic root by matching each node's parent
 * ID. It then flattens that tree depth-first into GroupsList. Each group's totals are built twice:
 * first from its own stores, and again after its subtree is built, from its own stores plus every
 * store below it. Money is formatted in the current culture, except the over/short figure, which
 * uses a copy of that culture with a fixed negative pattern.
 */
using Enterprise.Models;
using Utilities.Extensions;
using Utilities;
using Xamarin.Forms;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;

namespace Enterprise.Utils.ModelTransformers
{
    /// <summary>
    /// Holds no fields, so every call builds fresh lists and nodes and one instance can transform
    /// many models.
    /// </summary>
    class MobileSalesModelTransformer : ModelTransformer<MobileSalesModel, MobileSalesPresentationModel>
    {
        public override MobileSalesPresentationModel Transform(MobileSalesModel model)
        {
            MobileSalesPresentationModel returnModel = new MobileSalesPresentationModel();

            // When DataObj is null, the store list, group list and total are left unset.
            if (model.DataObj != null)
            {
                returnModel.DataObjList = ConvertSalesObjListToPresentationList(model.DataObj);
                // The synthetic root keeps the default Id of 0, so groups whose stores have
                // ParentGrpID 0 become top-level. A group whose parent ID matches no group
                // reachable from the root is never attached and is absent from GroupsList.
                var group = new GroupNode() { Children = new List<GroupNode>() };
                returnModel.GroupsList = FlattenTree(CreateGroupTree(group, CreateGroupNodesList(ConvertSalesObjListToGroupsDictionary(model.DataObj)), 0));
                // Summed over the stores directly rather than over the group rows, so each store
                // counts once even though its sales also appear in every ancestor group's totals.
                returnModel.TotalSales = model.DataObj.GetSumOfProperty(p => p.NetSales).ToString("C", CultureInfo.CurrentCulture);
            }
            ReflectionHelper.FillPropertyValuesFrom(model, returnModel);
            return returnModel;
        }

        /// <summary>
        /// Formats each store row and is also called by ConvertToGroupObj to build each group's own
        /// row list. Values copied by reflection come first, so the explicit assignments below take
        /// precedence over them.
        /// </summary>
        private List<MobileSalesPresentationModel.PresentationSalesObj> ConvertSalesObjListToPresentationList(List<MobileSalesModel.SalesObj> dataObjList)
        {
            List<MobileSalesPresentationModel.PresentationSalesObj> returnList = new List<MobileSalesPresentationModel.PresentationSalesObj>();
            foreach (MobileSalesModel.SalesObj salesObj in dataObjList)
            {
                var convertedSalesObject = new MobileSalesPresentationModel.PresentationSalesObj();

                ReflectionHelper.FillPropertyValuesFrom(salesObj, convertedSalesObject);

                // Cloned because the culture's own NumberFormatInfo can be read-only and must not
                // be changed globally. Pattern 1 puts the minus sign before the symbol, e.g.
                // -$5.00 in a dollar culture, and is used only for OverShort.
                var nfi = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
                nfi.CurrencyNegativePattern = 1;

                convertedSalesObject.CheckAvg = salesObj.CheckAvg.ToString("C", CultureInfo.CurrentCulture);
                convertedSalesObject.Comps = salesObj.Comps.ToString("C", CultureInfo.CurrentCulture);
                convertedSalesObject.GCAmt = salesObj.GCAmt.ToString("C", CultureInfo.CurrentCulture);
                convertedSalesObject.LaborAmt = salesObj.LaborAmt.ToString("C", CultureInfo.CurrentCulture);
                // Labor as a share of net sales, e.g. 250 over 1000 gives 25; net sales of zero
                // give 0%.
                convertedSalesObject.LaborPct = CalculatePercentage(salesObj.LaborAmt, salesObj.NetSales).ToString() + "%";
                convertedSalesObject.LastUpdated = CalculateLastUpdated(salesObj.LastUpdated);
                convertedSalesObject.LastYearSales = salesObj.LastYearSales.ToString("C", CultureInfo.CurrentCulture);
                convertedSalesObject.NetSales = salesObj.NetSales.ToString("C", CultureInfo.CurrentCulture);
                convertedSalesObject.PPA = salesObj.PPA.ToString("C", CultureInfo.CurrentCulture);
                convertedSalesObject.Voids = salesObj.Voids.ToString("C", CultureInfo.CurrentCulture);
                convertedSalesObject.RemovedAmt = salesObj.RemovedAmt.ToString("C", CultureInfo.CurrentCulture);
                convertedSalesObject.PrevSales = salesObj.PrevSales.ToString("C", CultureInfo.CurrentCulture);
                // The store-level percentages are taken as stored and only rounded here, whereas
                // group rows compute theirs from summed totals.
                convertedSalesObject.PrevSalesPct = PercentageDecimalPlace(salesObj.PrevSalesPct).ToString() + "%";
                convertedSalesObject.LastYearSalesPct = PercentageDecimalPlace(salesObj.LastYearSalesPct).ToString() + "%";
                convertedSalesObject.RemvdItmAmt = salesObj.RemvdItmAmt.ToString("C", CultureInfo.CurrentCulture);
                convertedSalesObject.Payouts = salesObj.Payouts.ToString("C", CultureInfo.CurrentCulture);
                convertedSalesObject.OverShort = salesObj.OverShort.ToString("C", nfi);
                returnList.Add(convertedSalesObject);
            }
            return returnList;
        }

        /// <summary>
        /// Returns numerator / denominator * 100, rounded by PercentageDecimalPlace. It returns 0
        /// when the denominator is 0, so stores or groups with no base figure never throw
        /// DivideByZeroException.
        /// </summary>
        private decimal CalculatePercentage(decimal numerator, decimal denominator)
        {
            var result = (denominator != 0) ? (numerator / denominator * 100) : 0M;
            return PercentageDecimalPlace(result);
        }

        /// <summary>
        /// Values under 10 keep one decimal place and others keep two, both rounding halves away
        /// from zero: 7.25 becomes 7.3 and 12.345 becomes 12.35. Every negative value falls in the
        /// first branch, so -15.456 becomes -15.5.
        /// </summary>
        private decimal PercentageDecimalPlace(decimal value)
        {
            return (value < 10) ? Math.Round(value, 1, System.MidpointRounding.AwayFromZero) : Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Builds one group row from a group ID and its store list. The list must be non-empty
        /// because the name comes from its first store. That first store is the group's own, since
        /// CreateNewGroupWithChildren puts the parent's stores ahead of its children's.
        /// </summary>
        private MobileSalesPresentationModel.SalesGroupObj ConvertToGroupObj(KeyValuePair<int, List<MobileSalesModel.SalesObj>> entry)
        {
            var convertedGroupSales = new MobileSalesPresentationModel.SalesGroupObj();

            var nfi = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            nfi.CurrencyNegativePattern = 1;

            var netSalesTotal = entry.Value.GetSumOfProperty(p => p.NetSales);
            var prevSalesTotal = entry.Value.GetSumOfProperty(p => p.PrevSales);
            var lastYearSalesTotal = entry.Value.GetSumOfProperty(p => p.LastYearSales);
            var laborAmtTotal = entry.Value.GetSumOfProperty(p => p.LaborAmt);
            // Net sales over the stores' orders, e.g. $10 on one order and $60 on three give
            // $17.50.
            var ordCntTotal = entry.Value.GetSumOfProperty(p => p.OrdCnt);
            var checkAvg = (ordCntTotal > 0) ? (netSalesTotal / ordCntTotal) : 0;
            // Don't calculate CheckAvg if the stores have no orders

            convertedGroupSales.GroupDataObjList = ConvertSalesObjListToPresentationList(entry.Value);
            // The bracketed count is the number of stores in the list. After rebuilding, this
            // includes every descendant group's stores, e.g. 2 own stores plus 3 in a subgroup
            // give "(5)".
            convertedGroupSales.GroupName = entry.Value[0].Store.GroupName + " (" + entry.Value.Count.ToString() + ")";
            // Base indent for top-level rows; CreateGroupTree replaces it for deeper levels.
            convertedGroupSales.GroupPadding = new Thickness(8, 0, 0, 0);
            convertedGroupSales.NetSales = netSalesTotal.ToString("C", CultureInfo.CurrentCulture);
            convertedGroupSales.LaborAmt = laborAmtTotal.ToString("C", CultureInfo.CurrentCulture);
            convertedGroupSales.LaborPct = CalculatePercentage(laborAmtTotal, netSalesTotal).ToString() + "%"; 
            convertedGroupSales.OrdCnt = entry.Value.GetSumOfProperty(p => p.OrdCnt);
            convertedGroupSales.Voids = entry.Value.GetSumOfProperty(p => p.Voids).ToString("C", CultureInfo.CurrentCulture);
            convertedGroupSales.VoidCnt = entry.Value.GetSumOfProperty(p => p.VoidCnt);
            convertedGroupSales.LastYearSales = lastYearSalesTotal.ToString("C", CultureInfo.CurrentCulture);
            convertedGroupSales.CheckAvg = checkAvg.ToString("C", CultureInfo.CurrentCulture);
            convertedGroupSales.ClockedCnt = entry.Value.GetSumOfProperty(p => p.ClockedCnt);
            convertedGroupSales.Comps = entry.Value.GetSumOfProperty(p => p.Comps).ToString("C", CultureInfo.CurrentCulture);
            convertedGroupSales.GCCnt = entry.Value.GetSumOfProperty(p => p.GCCnt);
            convertedGroupSales.GCAmt = entry.Value.GetSumOfProperty(p => p.GCAmt).ToString("C", CultureInfo.CurrentCulture);
            convertedGroupSales.OpenOrders = entry.Value.GetSumOfProperty(p => p.OpenOrders);
            convertedGroupSales.RemovedPayments = entry.Value.GetSumOfProperty(p => p.RemovedPayments);
            convertedGroupSales.RemovedAmt = entry.Value.GetSumOfProperty(p => p.RemovedAmt).ToString("C", CultureInfo.CurrentCulture);
            convertedGroupSales.PrevSales = prevSalesTotal.ToString("C", CultureInfo.CurrentCulture);
            // Growth against the earlier period from the summed totals, e.g. net 1100 against
            // previous 1000 gives 10; a previous total of 0 gives 0%.
            convertedGroupSales.PrevSalesPct = CalculatePercentage(netSalesTotal - prevSalesTotal, prevSalesTotal).ToString() + "%";
            convertedGroupSales.LastYearSalesPct = CalculatePercentage(netSalesTotal - lastYearSalesTotal, lastYearSalesTotal).ToString() + "%";
            convertedGroupSales.RemvdItmAmt = entry.Value.GetSumOfProperty(p => p.RemvdItmAmt).ToString("C", CultureInfo.CurrentCulture);
            convertedGroupSales.RemvdItmCnt = entry.Value.GetSumOfProperty(p => p.RemvdItmCnt);
            convertedGroupSales.Payouts = entry.Value.GetSumOfProperty(p => p.Payouts).ToString("C", CultureInfo.CurrentCulture);
            convertedGroupSales.OverShort = entry.Value.GetSumOfProperty(p => p.OverShort).ToString("C", nfi);
            convertedGroupSales.MaxOrdCnt = entry.Value.GetSumOfProperty(p => p.MaxOrdCnt);
            convertedGroupSales.MinOrdCnt = entry.Value.GetSumOfProperty(p => p.MinOrdCnt);
            convertedGroupSales.ShowGroupOptions = false;

            return convertedGroupSales;
        }



        /// <summary>
        /// Creates one node per group ID, holding that group's own row and stores. ParentId is read
        /// from the first store, so all stores in a group are taken to share it. Level is a
        /// placeholder that CreateGroupTree overwrites, and Children starts empty because
        /// CreateGroupTree appends to it.
        /// </summary>
        private List<GroupNode> CreateGroupNodesList(Dictionary<int, List<MobileSalesModel.SalesObj>> salesDictionary)
        {
            var groupNodesList = new List<GroupNode>();

            foreach(var entry in salesDictionary)
            {
                var groupNode = new GroupNode();
                groupNode.GroupObj = ConvertToGroupObj(entry);
                groupNode.SalesList = entry.Value;
                groupNode.Id = entry.Key;
                groupNode.ParentId = entry.Value[0].Store.ParentGrpID;
                groupNode.Children = new List<GroupNode>();
                groupNode.Level = 0;
                groupNodesList.Add(groupNode);
            }

            return groupNodesList;
        }

        /// <summary>
        /// Recursively attaches to root every node in the shared pool whose ParentId equals
        /// root.Id, depth-first, then rebuilds root's row from its whole subtree. The root enters
        /// at level 0, so top-level groups sit at level 1. Padding becomes level * 16 only from
        /// level 2, e.g. 32 at level 2 and 48 at level 3, while level 1 keeps the 8 set in
        /// ConvertToGroupObj.
        /// </summary>
        private GroupNode CreateGroupTree(GroupNode root, List<GroupNode> groups, int level)
        {
            root.Level = level;
            // This covers the early return when the pool is empty; otherwise GroupObj is rebuilt
            // below and its padding set again.
            if (level > 1)
            {
                root.GroupObj.GroupPadding = new Thickness(level * 16, 0, 0, 0); 
            }

            if (groups == null || groups.Count == 0)
            {
                return root;
            }
            else
            {
                var children = GetChildrenNodes(root, groups);
                root.Children.AddRange(children);
                // Removing the claimed nodes shrinks the shared pool, so later searches, including
                // those made inside sibling subtrees, scan fewer nodes and no node is attached
                // twice.
                RemoveChildrenNodes(root, groups);

                // Children are processed before the rebuild below so that their SalesList already
                // holds their own descendants' stores.
                for (int i = 0, count = root.Children.Count; i < count; i++)
                {
                    root.Children[i] = CreateGroupTree(root.Children[i], groups, level + 1);
                }

                // Rebuilds the row after the children, whose SalesList then holds their own
                // subgroups' stores too, so every store below this group is included.
                root.GroupObj = CreateNewGroupWithChildren(root.Id, root, children);

                // Needed because the rebuilt GroupObj carries the base padding of 8 again.
                if (level > 1)
                {
                    root.GroupObj.GroupPadding = new Thickness(level * 16, 0, 0, 0); 
                }
            }
            return root;
        }

        /// <summary>
        /// Returns null for a node without stores, which is the case for the synthetic root.
        /// Otherwise the parent's SalesList takes in its children's stores.
        /// </summary>
        private MobileSalesPresentationModel.SalesGroupObj CreateNewGroupWithChildren(int groupId, GroupNode parent, List<GroupNode> children)
        {
            if (parent.SalesList != null && parent.SalesList.Count > 0)
            {
                parent.SalesList = parent.SalesList
                    .Concat(children
                        .SelectMany(x => x.SalesList))
                    .ToList();

                return ConvertToGroupObj(new KeyValuePair<int, List<MobileSalesModel.SalesObj>>(groupId, parent.SalesList));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Matches on ParentId alone and keeps the pool's order, so siblings appear in the order
        /// their nodes were created from the dictionary.
        /// </summary>
        private List<GroupNode> GetChildrenNodes(GroupNode parent, List<GroupNode> groups)
        {
            return groups.Where(x => x.ParentId == parent.Id).ToList();
        }

        /// <summary>
        /// parent.Children holds exactly the nodes just added, and they are removed from the pool
        /// by reference.
        /// </summary>
        private void RemoveChildrenNodes(GroupNode parent, List<GroupNode> groups)
        {
            foreach (var group in parent.Children)
            {
                groups.Remove(group);
            }
        }

        /// <summary>
        /// Pre-order walk: each child's row is followed by all rows beneath it, so a subgroup's
        /// rows sit directly under its parent's row and are indented by GroupPadding. The root's
        /// own GroupObj, which is null, is never added.
        /// </summary>
        private List<MobileSalesPresentationModel.SalesGroupObj> FlattenTree(GroupNode root)
        {
            var list = new List<MobileSalesPresentationModel.SalesGroupObj>();
            if (root.Children == null || root.Children.Count == 0)
            {
                return list;
            }
            else
            {
                foreach (var node in root.Children)
                {
                    list.Add(node.GroupObj);
                    list.AddRange(FlattenTree(node));
                }
            }
            return list;

        }

        public class GroupNode
        {
            public MobileSalesPresentationModel.SalesGroupObj GroupObj { get; set; }
            public List<MobileSalesModel.SalesObj> SalesList { get; set; }
            public List<GroupNode> Children { get; set; }
            public int Id { get; set; }
            public int ParentId { get; set; }
            public int Level { get; set; }
        }

        /// <summary>
        /// Keys are Store.GroupID; each list is non-empty and keeps the stores' input order.
        /// </summary>
        private Dictionary<int, List<MobileSalesModel.SalesObj>> ConvertSalesObjListToGroupsDictionary(List<MobileSalesModel.SalesObj> dataObjList)
        {
            return dataObjList.GroupBy(x => x.Store.GroupID).ToDictionary(x => x.Key, x => x.ToList());
        }


        /// <summary>
        /// The business day changes at 07:00 local time, so before seven the business date is still
        /// the previous day, e.g. 06:30 counts toward the previous day's business.
        /// </summary>
        private DateTime GetCurrentBizDate()
        {
            return (DateTime.Now.Hour < 07) ? DateTime.Today.AddDays(-1) : DateTime.Today;
        }

        /// <summary>
        /// Returns an empty string before 07:00, when the business date is not today.
        /// DateTime.Parse uses the current culture and throws FormatException on text it cannot
        /// read.
        /// </summary>
        private string CalculateLastUpdated(string date)
        {
            if (GetCurrentBizDate() == DateTime.Today)
            {
                var timeSpan = new TimeSpan(DateTime.Now.Ticks - (DateTime.Parse(date)).Ticks).Duration();
                // Absolute values mean timestamps in the future are still described as "ago",
                // with a count that is not negative.
                var difference = Math.Abs(timeSpan.TotalSeconds);
                // Thresholds in seconds: under 60 shows the seconds, under 120 "a minute", under
                // 2700 the minutes, under 5400 "an hour", under 86400 the hours, and anything
                // longer "yesterday".
                if(difference < 60)
                {
                    // Seconds is the whole-second component, so 1.9 s gives "one second ago" and
                    // 0.4 s gives "0 seconds ago".
                    return $"Last updated { ((timeSpan.Seconds == 1) ? "one second ago" : timeSpan.Seconds.ToString() + " seconds ago")}";
                }
                if (difference < 120)
                {
                    return "Last updated a minute ago";
                }
                if (difference < 45 * 60)
                {
                    // Minutes is the truncated component, e.g. 150 s gives "2 minutes ago".
                    return $"Last updated { timeSpan.Minutes.ToString() + " minutes ago"}";
                }
                if (difference < 90 * 60)
                {
                    return "Last updated an hour ago";
                }
                if (difference < 24 * 60 * 60)
                {
                    // Hours is truncated too, e.g. 3 h 40 min gives "3 hours ago".
                    return $"Last updated { timeSpan.Hours.ToString() + " hours ago" }";
                }
                return "Last updated yesterday";
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
