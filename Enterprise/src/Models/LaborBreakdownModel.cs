namespace Enterprise.Models
{
    using System.Collections.Generic;
    using DataService;

    /// <summary>
    /// Labor breakdown for sales per store
    /// </summary>
    public class LaborBreakdownModel : IModel, BaseModel
    {
        #region LaborBreakdownModel Methods

        /// <summary>
        /// Labor detail per employee
        /// </summary>
        public class LaborDetail
        {
            /// <summary>
            /// Raw labor row as received. Hrs and LaborAmt stay decimal so totals can be summed
            /// without rounding drift before formatting.
            /// </summary>
            public string AboveStoreID { get; set; }
            public string EmployeeName { get; set; }
            public string LaborType { get; set; }
            public decimal Hrs { get; set; }
            public decimal LaborAmt { get; set; }
        }
        #endregion

        #region LaborBreakdownModel Properties

        /// <summary>
        /// The labor details
        /// </summary>
        public List<LaborDetail> DataObj { get; set; }

        /// <summary>
        /// Success flag of the response; Message carries the text to show when it is false.
        /// </summary>
        public bool Value { get; set; }

        public string Message { get; set; }

        #endregion
    }
}
