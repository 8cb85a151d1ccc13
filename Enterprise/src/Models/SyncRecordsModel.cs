namespace Enterprise.Models
{
    using System.Collections.Generic;
    using DataService;
    /// <summary>
    /// Response envelope for sync records. Value is the success flag and Message the text returned
    /// with it; DataObj holds the rows and may be null when the call carries no data.
    /// </summary>
    public class SyncRecordsModel : IModel, BaseModel
    {
        /// <summary>
        /// Gets or sets the data object.
        /// </summary>
        /// <value>The data object.</value>
        public List<SyncRecords> DataObj { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Enterprise.Models.SyncRecordsModel"/> value.
        /// </summary>
        /// <value><c>true</c> if value; otherwise, <c>false</c>.</value>
        public bool Value { get; set; }

        /// <summary>
        /// Sync records.
        /// </summary>
        public class SyncRecords
        {
            /// <summary>
            /// Gets or sets the ent I.
            /// </summary>
            /// <value>The ent I.</value>
            public int EntID { get; set; }

            /// <summary>
            /// Gets or sets the ent key.
            /// </summary>
            /// <value>The ent key.</value>
            public int EntKey { get; set; }

            /// <summary>
            /// Gets or sets the operation.
            /// </summary>
            /// <value>The operation.</value>
            public string Operation { get; set; }

            /// <summary>
            /// Gets or sets the store I.
            /// </summary>
            /// <value>The store I.</value>
            public int StoreID { get; set; }

            /// <summary>
            /// Gets or sets the sync records key.
            /// </summary>
            /// <value>The sync records key.</value>
            public int SyncRecordsKey { get; set; }

            /// <summary>
            /// Gets or sets the sync status.
            /// </summary>
            /// <value>The sync status.</value>
            public int SyncStatus { get; set; }

            /// <summary>
            /// Gets or sets the table key.
            /// </summary>
            /// <value>The table key.</value>
            public int TableKey { get; set; }

            /// <summary>
            /// Gets or sets the name of the table.
            /// </summary>
            /// <value>The name of the table.</value>
            public string TableName { get; set; }
        }
    }
}
