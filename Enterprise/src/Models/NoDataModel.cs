namespace Enterprise.Models
{
    using DataService;

    /// <summary>
    /// No data model.
    /// </summary>
    public class NoDataModel : IModel, BaseModel
    {
        #region NoDataModel Properties

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Enterprise.Models.NoDataModel"/> value.
        /// </summary>
        /// <value><c>true</c> if value; otherwise, <c>false</c>.</value>
        public bool Value { get; set; }

        #endregion
    }
}
