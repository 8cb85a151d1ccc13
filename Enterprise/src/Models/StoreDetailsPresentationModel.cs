/*
 * Holds a list of KPI entries from KPIHelper together with an IsCurrentBizDate flag and a Value
 * flag and Message string. The class is internal, so it is visible only within its assembly.
 */
using DataService;
using System.Collections.Generic;
using static Enterprise.Utils.KPIHelper;

namespace Enterprise.Models
{
    internal class StoreDetailsPresentationModel : BaseModel
    {
        public class DetailsObj
        {
            public string Name { get; set; }
            public string ContentData { get; set; }
            public bool IsEnabled { get; set; }
        }

        /// <summary>
        /// Null until assigned; entries are KPIHelper.KPI objects.
        /// </summary>
        public List<KPI> DetailsDataObjList { get; set; }
        public bool IsCurrentBizDate { get; set; }
        public string Message { get; set; }
        public bool Value { get; set; }
    }
}
