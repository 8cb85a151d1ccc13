/*
 * Display form of category sales: the same AboveStoreID and category name as
 * SalesByCategoryModel.CategoryObj, but TotalSales, NetSales and Discounts are strings, so
 * formatting happens before values land here. The list starts null.
 */
using DataService;
using System.Collections.Generic;


namespace Enterprise.Models
{
    //Models for Categories
    public class SalesByCategoryPresentationModel : BaseModel
    {
        public class CategoryPresentationObj
        {
            public int AboveStoreID { get; set; }
            public string ReportCatName { get; set; }
            public string TotalSales { get; set; }
            public string NetSales { get; set; }
            public string Discounts { get; set; }
        }

        public List<CategoryPresentationObj> CategoriesList { get; set; }
        public string Message { get; set; }
        public bool Value { get; set; }
    }
}
