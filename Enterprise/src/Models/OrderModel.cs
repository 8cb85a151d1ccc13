namespace Enterprise.Models
{
    using System;
    using System.Collections.Generic;
    using DataService;

    /// <summary>
    /// Order model.
    /// </summary>
    public class OrderModel : IModel, BaseModel
    {
        #region OrderModel Methods

        /// <summary>
        /// Order object.
        /// </summary>
        public class OrderObj
        {
            /// <summary>
            /// Gets or sets the ord number.
            /// </summary>
            /// <value>The ord number.</value>
            public int OrdNumber { get; set; }

            /// <summary>
            /// Gets or sets the ord start time.
            /// </summary>
            /// <value>The ord start time.</value>
            public DateTime OrdStartTime { get; set; }

            /// <summary>
            /// Gets or sets the employee.
            /// </summary>
            /// <value>The employee.</value>
            public string Employee { get; set; }

            /// <summary>
            /// Gets or sets the active total.
            /// </summary>
            /// <value>The active total.</value>
            public double ActiveTotal { get; set; }

            /// <summary>
            /// Gets or sets the ord info.
            /// </summary>
            /// <value>The ord info.</value>
            public string OrdInfo { get; set; }
        }
        #endregion

        #region OrderModel Properties

        /// <summary>
        /// Gets or sets the data object.
        /// </summary>
        /// <value>The data object.</value>
        /// list of orders
        public List<OrderObj> DataObj { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Enterprise.Models.OrderModel"/> value.
        /// </summary>
        /// <value><c>true</c> if value; otherwise, <c>false</c>.</value>
        public bool Value { get; set; }
        #endregion
    }
}
