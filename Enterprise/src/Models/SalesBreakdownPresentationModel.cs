using DataService;
using static Enterprise.Models.SalesByCategoryModel;
using static Enterprise.Models.SalesByDayPartModel;
using static Enterprise.Models.SalesByOrderTypeModel;
using static Enterprise.Models.SalesByTimeModel;

namespace Enterprise.Models
{
    //This presentation model is used for clearer and more concise access to nested data structures that are and can be easily used by
    //the enterprise kpi pages
    internal class SalesBreakdownPresentationModel : BaseModel
    {
        /// <summary>
        /// Sales by time, order type, category and day part, grouped in one object so the KPI pages
        /// can read them in one place.
        /// </summary>
        public SalesByTimePresentationModel SalesByTime { get; set; }
        public SalesByOrderTypePresentationModel SalesByOrderType { get; set; }
        public SalesByCategoryPresentationModel SalesByCategory { get; set; }
        public SalesByDayPartPresentationModel SalesByDayPart { get; set; }

        /// <summary>
        /// Success flag for the whole breakdown; any section can still be null when this is false.
        /// </summary>
        public bool Value { get; set; }
        public string Message { get; set; }
    }
}
