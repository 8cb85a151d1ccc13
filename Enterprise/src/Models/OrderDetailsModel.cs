namespace Enterprise.Models
{
    using System;
    using System.Collections.Generic;
    using DataService;

    /// <summary>
    /// Order details model.
    /// </summary>
    public class OrderDetailsModel : IModel, BaseModel
    {
        #region OrderDetailsModel Methods

        /// <summary>
        /// Details of an order
        /// </summary>
        public class OrderDetailObj
        {
            /// <summary>
            /// Gets or sets the above store I.
            /// </summary>
            /// <value>The above store I.</value>
            public int AboveStoreID { get; set; }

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
            /// Gets or sets the sub total.
            /// </summary>
            /// <value>The sub total.</value>
            public double SubTotal { get; set; }

            /// <summary>
            /// Gets or sets the tax.
            /// </summary>
            /// <value>The tax.</value>
            public double Tax { get; set; }

            /// <summary>
            /// Gets or sets the dlvy fee.
            /// </summary>
            /// <value>The dlvy fee.</value>
            public double DlvyFee { get; set; }

            /// <summary>
            /// Gets or sets the amount.
            /// </summary>
            /// <value>The amount.</value>
            public double Amount { get; set; }

            /// <summary>
            /// Gets or sets the guest count.
            /// </summary>
            /// <value>The guest count.</value>
            public int GuestCount { get; set; }

            /// <summary>
            /// Gets or sets the items.
            /// </summary>
            /// <value>The items.</value>
            public List<LineItem> Items { get; set; }

            /// <summary>
            /// Gets or sets the cpns.
            /// </summary>
            /// <value>The cpns.</value>
            public List<LineItem> Cpns { get; set; }

            /// <summary>
            /// Gets or sets the adj.
            /// </summary>
            /// <value>The adj.</value>
            public List<LineItem> Adj { get; set; }
    }

    /// <summary>
    /// Contains an item, coupon or adjustment
    /// </summary>
    public class LineItem
        {
            /// <summary>
            /// Gets or sets the ent I.
            /// </summary>
            /// <value>The ent I.</value>
            public int EntID { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the amount.
            /// </summary>
            /// <value>The amount.</value>
            public double Amount { get; set; }

            /// <summary>
            /// Gets or sets the qty.
            /// </summary>
            /// <value>The qty.</value>
            public int Qty { get; set; }

            /// <summary>
            /// Gets or sets the type.
            /// </summary>
            /// <value>The type.</value>
            public string Type { get; set; }

            /// <summary>
            /// Gets or sets the options.
            /// </summary>
            /// <value>The options.</value>
            public List<LineItem> Options { get; set; }
        }

        #endregion

        #region OrderDetailsModel Properties

        /// <summary>
        /// Gets or sets the data object.
        /// </summary>
        /// <value>The data object.</value>
        public List<OrderDetailObj> DataObj { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Enterprise.Models.OrderDetailsModel"/> value.
        /// </summary>
        /// <value><c>true</c> if value; otherwise, <c>false</c>.</value>
        public bool Value { get; set; }
        #endregion
    }
}
