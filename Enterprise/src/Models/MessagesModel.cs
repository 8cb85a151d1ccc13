namespace Enterprise.Models
{
    using System;
    using System.Collections.Generic;
    using DataService;

    /// <summary>
    /// Messages model.
    /// </summary>
    public class MessagesModel : IModel, BaseModel
    {
        #region MessagesModel Methods

        /// <summary>
        /// Details about the mail.
        /// </summary>
        public class MailObj
        {
            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the ent I.
            /// </summary>
            /// <value>The ent I.</value>
            public int EntID { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="Enterprise.Models.MessagesModel.MailObj"/> is read.
            /// </summary>
            /// <value><c>true</c> if is read; otherwise, <c>false</c>.</value>
            public bool IsRead { get; set; }

            /// <summary>
            /// Gets or sets the subject.
            /// </summary>
            /// <value>The subject.</value>
            public string Subject { get; set; }

            /// <summary>
            /// Gets or sets the send time.
            /// </summary>
            /// <value>The send time.</value>
            public DateTime SendTime { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="Enterprise.Models.MessagesModel.MailObj"/> required.
            /// </summary>
            /// <value><c>true</c> if required; otherwise, <c>false</c>.</value>
            public bool Required { get; set; }

            /// <summary>
            /// Gets or sets the sending to employees from field
            /// </summary>
            /// <value>From employees.</value>
            public int FromEmpKey { get; set; }

            /// <summary>
            /// Gets or sets the above store I.
            /// </summary>
            /// <value>The above store I.</value>
            public int AboveStoreID { get; set; }
        }
        #endregion

        #region MessagesModel Properties

        /// <summary>
        /// Gets or sets the mails.
        /// </summary>
        /// <value>The mails.</value>
        public List<MailObj> Mails { get; set; }

        /// <summary>
        /// Gets or sets the total records.
        /// </summary>
        /// <value>The total records.</value>
        public int TotalRecords { get; set; }

        /// <summary>
        /// Gets or sets the un read mails.
        /// </summary>
        /// <value>The un read mails.</value>
        public int UnReadMails { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Enterprise.Models.MessagesModel"/> value.
        /// </summary>
        /// <value><c>true</c> if value; otherwise, <c>false</c>.</value>
        public bool Value { get; set; }
        #endregion
    }
}
