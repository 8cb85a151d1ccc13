/*
 * Turns order details into display rows. Each detail's amounts become current-culture currency
 * strings, and its items, coupons and adjustments become line items in one combined list. Coupon
 * and adjustment amounts are coloured with the app's "red" resource. Line options are converted
 * recursively and keep their parent's colour.
 */
using System.Collections.Generic;
using Enterprise.Models;
using Xamarin.Forms;
using System.Globalization;
using Utilities;
using Utilities.UIHelpers;

namespace Enterprise.Utils.ModelTransformers
{
    class OrderDetailsModelTransformer : ModelTransformer<OrderDetailsModel, OrderDetailsPresentationModel>
    {
        /// <summary>
        /// DataObj must hold at least one detail, since the order number and type are read from its
        /// first entry.
        /// </summary>
        public override OrderDetailsPresentationModel Transform(OrderDetailsModel model)
        {
            OrderDetailsPresentationModel returnModel = new OrderDetailsPresentationModel();

            ReflectionHelper.FillPropertyValuesFrom(model, returnModel);

            returnModel.OrderDetailsList = GetOrderDetailsList(model.DataObj);
            returnModel.OrdNumber = model.DataObj[0].OrdNumber;
            returnModel.OrdType = model.DataObj[0].OrdType;

            return returnModel;
        }

        private List<OrderDetailsPresentationModel.OrderDetailObj> GetOrderDetailsList(List<OrderDetailsModel.OrderDetailObj> modelOrderDetailsList)
        {
            var returnOrderDetailsList = new List<OrderDetailsPresentationModel.OrderDetailObj>();

            foreach (OrderDetailsModel.OrderDetailObj modelOrderDetail in modelOrderDetailsList)
            {
                var presentationOrderDetail = new OrderDetailsPresentationModel.OrderDetailObj();

                // Items, Cpns and Adj are iterated directly, so each must be non-null; an empty
                // list adds no lines.
                var itemsList = GetLineItemList(modelOrderDetail.Items, Color.Default);
                var coupList = GetLineItemList(modelOrderDetail.Cpns, (Color)Application.Current.Resources["red"]);
                var adjList = GetLineItemList(modelOrderDetail.Adj, (Color)Application.Current.Resources["red"]);

                presentationOrderDetail.Amount = modelOrderDetail.Amount.ToString("C", CultureInfo.CurrentCulture);
                presentationOrderDetail.DlvyFee = modelOrderDetail.DlvyFee.ToString("C", CultureInfo.CurrentCulture);
                presentationOrderDetail.SubTotal = modelOrderDetail.SubTotal.ToString("C", CultureInfo.CurrentCulture);
                presentationOrderDetail.Tax = modelOrderDetail.Tax.ToString("C", CultureInfo.CurrentCulture);
                
                // The three lists are passed in the order items, coupons, adjustments.
                presentationOrderDetail.CombinedItems = ListHelper.ConcatLists(itemsList, coupList, adjList);

                returnOrderDetailsList.Add(presentationOrderDetail);
            }

            return returnOrderDetailsList;
        }

        private List<OrderDetailsPresentationModel.LineItem> GetLineItemList(List<OrderDetailsModel.LineItem> modelLineItemList, Color amountColor)
        {
            var returnList = new List<OrderDetailsPresentationModel.LineItem>();

            foreach (OrderDetailsModel.LineItem modelLineItem in modelLineItemList)
            {
                var presentationLineItem = new OrderDetailsPresentationModel.LineItem();

                // A quantity above 1 prefixes the name, e.g. Qty 3 gives "3x " followed by the
                // name; quantities of 1 or less show the name alone.
                presentationLineItem.NameWithQuantity = (modelLineItem.Qty > 1) ? (modelLineItem.Qty.ToString() + "x " + modelLineItem.Name) : modelLineItem.Name;
                presentationLineItem.Name = modelLineItem.Name;
                // An amount of exactly 0 displays as blank rather than as a zero currency value.
                presentationLineItem.Amount = (modelLineItem.Amount == 0) ? string.Empty : modelLineItem.Amount.ToString("C", CultureInfo.CurrentCulture);
                presentationLineItem.Qty = modelLineItem.Qty;
                presentationLineItem.AmountColor = amountColor;
                // Nested options recurse with the same colour; null or empty options give null
                // rather than an empty list.
                presentationLineItem.Options = (modelLineItem.Options != null && modelLineItem.Options.Count != 0) ? GetLineItemList(modelLineItem.Options, amountColor) : null;

                returnList.Add(presentationLineItem);
            }

            return returnList;
        }
    }
}
