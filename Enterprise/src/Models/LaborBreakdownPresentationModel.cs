/*
 * Display form of LaborBreakdownModel: the same per-employee labor rows, but hours and amounts are
 * held as text and a LaborPct column is added, so values are formatted before they are assigned
 * here.
 */
namespace Enterprise.Models
{
    using System.Collections.Generic;
    using DataService;

    internal class LaborBreakdownPresentationModel : IModel, BaseModel
    {
        #region LaborBreakdownPresentationModel Methods

        /// <summary>
        /// Labor detail per employee
        /// </summary>
        public class LaborDetail
        {
            public string AboveStoreID { get; set; }
            public string EmployeeName { get; set; }
            public string LaborType { get; set; }
            public string Hrs { get; set; }
            public string LaborAmt { get; set; }
            /// <summary>
            /// This column has no source field in LaborBreakdownModel.LaborDetail, so it has to be
            /// supplied on its own.
            /// </summary>
            public string LaborPct { get; set; }
        }
        #endregion

        #region LaborBreakdownPresentationModel Properties

        /// <summary>
        /// The labor details
        /// </summary>
        public List<LaborDetail> DataObj { get; set; }

        public bool Value { get; set; }

        public string Message { get; set; }

        #endregion
    }
}
