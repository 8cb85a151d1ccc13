namespace Enterprise.Models
{
    using System.Collections.Generic;
    using DataService;

    /// <summary>
    /// Messages contacts model.
    /// </summary>
    public class MessagesContactsModel : IModel, BaseModel
    {
        #region MessagesContactsModel Methods

        /// <summary>
        /// Row type in the dataset returned.
        /// </summary>
        public class RowType
        {
            /// <summary>
            /// Gets or sets the above store I.
            /// </summary>
            /// <value>The above store I.</value>
            public int AboveStoreID { get; set; }

            /// <summary>
            /// Gets or sets the table key.
            /// </summary>
            /// <value>The table key.</value>
            public int TableKey { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            public string Name { get; set; }
        }
        #endregion

        #region MessagesContactsModel Properties

        /// <summary>
        /// Gets or sets the data object.
        /// </summary>
        /// <value>The data object.</value>
        public List<RowType> DataObj { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Enterprise.Models.MessagesContactsModel"/> value.
        /// </summary>
        /// <value><c>true</c> if value; otherwise, <c>false</c>.</value>
        public bool Value { get; set; }
        #endregion
    }
}
