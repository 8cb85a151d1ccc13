namespace Enterprise.Models
{
    using System.Collections.Generic;
    using Xamarin.Forms;
    using DataService;

    /// <summary>
    /// Order details prepared for display.
    /// </summary>
    public class OrderDetailsPresentationModel : IModel, BaseModel
    {
        #region OrderDetailsPresentationModel Methods

        /// <summary>
        /// Details of an order
        /// </summary>
        public class OrderDetailObj
        {
            /// <summary>
            /// Gets or sets the sub total.
            /// </summary>
            /// <value>The sub total.</value>
            public string SubTotal { get; set; }

            /// <summary>
            /// Gets or sets the tax.
            /// </summary>
            /// <value>The tax.</value>
            public string Tax { get; set; }

            /// <summary>
            /// Gets or sets the dlvy fee.
            /// </summary>
            /// <value>The dlvy fee.</value>
            public string DlvyFee { get; set; }

            /// <summary>
            /// Gets or sets the amount.
            /// </summary>
            /// <value>The amount.</value>
            public string Amount { get; set; }

            /// <summary>
            /// Gets or sets the combined items.
            /// </summary>
            /// <value>The combined items.</value>
            public List<LineItem> CombinedItems { get; set; }
        }

        /// <summary>
        /// Contains an item, coupon or adjustment
        /// </summary>
        public class LineItem
        {
            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the name with the quantity.
            /// </summary>
            /// <value>The name with the quantity.</value>
            public string NameWithQuantity { get; set; }

            /// <summary>
            /// Gets or sets the amount.
            /// </summary>
            /// <value>The amount.</value>
            public string Amount { get; set; }

            /// <summary>
            /// Gets or sets the qty.
            /// </summary>
            /// <value>The qty.</value>
            public int Qty { get; set; }

            /// <summary>
            /// Gets or sets the amount color.
            /// </summary>
            /// <value>The amount color.</value>
            public Color AmountColor { get; set; }

            /// <summary>
            /// Gets or sets the options.
            /// </summary>
            /// <value>The options.</value>
            public List<LineItem> Options { get; set; }
        }
        #endregion

        #region OrderDetailsPresentationModel Properties

        /// <summary>
        /// Gets or sets the order details list.
        /// </summary>
        /// <value>The order details list.</value>
        public List<OrderDetailObj> OrderDetailsList { get; set; }

        /// <summary>
        /// Gets or sets the ord number.
        /// </summary>
        /// <value>The ord number.</value>
        public int OrdNumber { get; set; }

        /// <summary>
        /// Gets or sets the type of the order.
        /// </summary>
        /// <value>The type of the order.</value>
        public string OrdType { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Enterprise.Models.OrderDetailsPresentationModel"/> value.
        /// </summary>
        /// <value><c>true</c> if value; otherwise, <c>false</c>.</value>
        public bool Value { get; set; }
        #endregion
    }
}
