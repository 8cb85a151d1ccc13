/*
 * Turns a list of orders into display rows sorted by order number. Each row gets a current-culture
 * currency total, a start time in the culture's general short date and time format, and a status
 * colour from the app's resources.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Enterprise.Models;
using Utilities;
using Xamarin.Forms;

namespace Enterprise.Utils.ModelTransformers
{
    class OrderModelTransformer : ModelTransformer<OrderModel, OrderPresentationModel>
    {
        public override OrderPresentationModel Transform(OrderModel model)
        {
            OrderPresentationModel returnModel = new OrderPresentationModel();

            // Transfers model values for corresponding work already completed on the properties
            ReflectionHelper.FillPropertyValuesFrom(model, returnModel);

            // Transfers List of OrderObj from model
            if (model.DataObj != null)
            {
                // Sorting happens after conversion, on the copied OrdNumber; when DataObj is null,
                // OrdersList is left unset.
                returnModel.OrdersList = GetOrderList(model.DataObj).OrderBy(x => x.OrdNumber).ToList();
            }

            return returnModel;
        }

        private List<OrderPresentationModel.OrderObj> GetOrderList(List<OrderModel.OrderObj> modelList)
        {
            var presentationList = new List<OrderPresentationModel.OrderObj>();

            foreach (OrderModel.OrderObj modelOrderObj in modelList)
            {
                var presentationOrderObj = new OrderPresentationModel.OrderObj();

                presentationOrderObj.ActiveTotal = modelOrderObj.ActiveTotal.ToString("C", CultureInfo.CurrentCulture);
                presentationOrderObj.Employee = modelOrderObj.Employee;
                presentationOrderObj.OrdStartTime = modelOrderObj.OrdStartTime.ToString("g");
                presentationOrderObj.OrdNumber = modelOrderObj.OrdNumber;
                // Only an exact, case-sensitive "Closed" gives green; every other value, including
                // null, gives red.
                presentationOrderObj.OrdInfoColor = (modelOrderObj.OrdInfo == "Closed") ? (Color)Application.Current.Resources["green"] : (Color)Application.Current.Resources["red"];

                presentationList.Add(presentationOrderObj);
            }
            return presentationList;
        }
    }
}
