/*
 * Raw category sales rows with total sales, net sales and discounts as doubles, wrapped with a
 * Value flag and Message string. SalesByCategoryPresentationModel holds the same columns as
 * strings.
 */
using DataService;
using System.Collections.Generic;

namespace Enterprise.Models
{
    //Models for Categories
    public class SalesByCategoryModel : BaseModel
    {
        public class CategoryObj
        {
            public int AboveStoreID { get; set; }
            public string ReportCatName { get; set; }
            public double TotalSales { get; set; }
            public double NetSales { get; set; }
            public double Discounts { get; set; }
        }

        public List<CategoryObj> DataObj { get; set; }
        public string Message { get; set; }
        public bool Value { get; set; }
    }
}
