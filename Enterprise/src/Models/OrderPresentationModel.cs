namespace Enterprise.Models
{
    using System.Collections.Generic;
    using Xamarin.Forms;
    using DataService;

    /// <summary>
    /// Orders prepared for display.
    /// </summary>
    public class OrderPresentationModel : IModel, BaseModel
    {
        #region OrderPresentationModel Methods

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
            public string OrdStartTime { get; set; }

            /// <summary>
            /// Gets or sets the employee.
            /// </summary>
            /// <value>The employee.</value>
            public string Employee { get; set; }

            /// <summary>
            /// Gets or sets the active total.
            /// </summary>
            /// <value>The active total.</value>
            public string ActiveTotal { get; set; }

            /// <summary>
            /// Gets or sets the color of the ord info.
            /// </summary>
            /// <value>The color of the ord info.</value>
            public Color OrdInfoColor { get; set; }
        }
        #endregion

        #region OrderPresentationModel Properties

        /// <summary>
        /// Gets or sets the orders list.
        /// </summary>
        /// <value>The orders list.</value>
        public List<OrderObj> OrdersList { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Enterprise.Models.OrderPresentationModel"/> value.
        /// </summary>
        /// <value><c>true</c> if value; otherwise, <c>false</c>.</value>
        public bool Value { get; set; }
        #endregion
    }
}
