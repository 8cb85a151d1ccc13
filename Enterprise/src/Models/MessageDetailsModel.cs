namespace Enterprise.Models
{
    using System;
    using System.Collections.Generic;
    using DataService;

    /// <summary>
    /// Message details model.
    /// </summary>
    public class MessageDetailsModel : IModel, BaseModel
    {
        #region MessageDetailsModel Methods

        /// <summary>
        /// Mail object .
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
            /// Gets or sets a value indicating whether this <see cref="Enterprise.Models.MessageDetailsModel.MailObj"/> is read.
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
            /// Gets or sets a value indicating whether this <see cref="Enterprise.Models.MessageDetailsModel.MailObj"/> required.
            /// </summary>
            /// <value><c>true</c> if required; otherwise, <c>false</c>.</value>
            public bool Required { get; set; }

            /// <summary>
            /// Gets or sets the message.
            /// </summary>
            /// <value>The message.</value>
            public string Message { get; set; }

            /// <summary>
            /// Gets or sets the employees.
            /// </summary>
            /// <value>The employees.</value>
            /// from EmployeeMailType object
            public List<EmployeeMailType> Employees { get; set; }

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

        /// <summary>
        /// Gets the message details of an email sent to an employee of the store
        /// </summary>
        public class EmployeeMailType
        {
            /// <summary>
            /// Gets or sets the ent I.
            /// </summary>
            /// <value>The ent I.</value>
            public int EntID { get; set; }

            /// <summary>
            /// Gets or sets the above store I.
            /// </summary>
            /// <value>The above store I.</value>
            public int AboveStoreID { get; set; }

            /// <summary>
            /// Gets or sets the employee mail key.
            /// </summary>
            /// <value>The employee mail key.</value>
            public int EmployeeMailKey { get; set; }

            /// <summary>
            /// Gets or sets to emp key.
            /// </summary>
            /// <value>To emp key.</value>
            public int ToEmpKey { get; set; }

            /// <summary>
            /// Gets or sets to name of the emp.
            /// </summary>
            /// <value>To name of the emp.</value>
            public string ToEmpName { get; set; }

            /// <summary>
            /// Gets or sets from emp key.
            /// </summary>
            /// <value>From emp key.</value>
            public int FromEmpKey { get; set; }

            /// <summary>
            /// Gets or sets from name of the emp.
            /// </summary>
            /// <value>From name of the emp.</value>
            public string FromEmpName { get; set; }

            /// <summary>
            /// Gets or sets the send time.
            /// </summary>
            /// <value>The send time.</value>
            public DateTime? SendTime { get; set; }

            /// <summary>
            /// Gets or sets the subject.
            /// </summary>
            /// <value>The subject.</value>
            public string Subject { get; set; }

            /// <summary>
            /// Gets or sets the message.
            /// </summary>
            /// <value>The message.</value>
            public string Message { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="Enterprise.Models.MessageDetailsModel.EmployeeMailType"/> is read.
            /// </summary>
            /// <value><c>true</c> if is read; otherwise, <c>false</c>.</value>
            public bool IsRead { get; set; }

            /// <summary>
            /// Gets or sets the read time.
            /// </summary>
            /// <value>The read time.</value>
            public DateTime? ReadTime { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="Enterprise.Models.MessageDetailsModel.EmployeeMailType"/> required.
            /// </summary>
            /// <value><c>true</c> if required; otherwise, <c>false</c>.</value>
            public bool Required { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="Enterprise.Models.MessageDetailsModel.EmployeeMailType"/> is deleted.
            /// </summary>
            /// <value><c>true</c> if is deleted; otherwise, <c>false</c>.</value>
            public bool IsDeleted { get; set; }

            /// <summary>
            /// Gets or sets the deleted time.
            /// </summary>
            /// <value>The deleted time.</value>
            public DateTime? DeletedTime { get; set; }

            /// <summary>
            /// Gets or sets the defer time.
            /// </summary>
            /// <value>The defer time.</value>
            public DateTime? DeferTime { get; set; }

            /// <summary>
            /// Gets or sets the sync status.
            /// </summary>
            /// <value>The sync status.</value>
            public int SyncStatus { get; set; }

            /// <summary>
            /// Gets or sets the ent sync.
            /// </summary>
            /// <value>The ent sync.</value>
            public DateTime? EntSync { get; set; }
        }
        #endregion

        #region MessageDetailsModel Properties

        /// <summary>
        /// Gets or sets the data object.
        /// </summary>
        /// <value>The data object.</value>
        public List<MailObj> DataObj { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Enterprise.Models.MessageDetailsModel"/> value.
        /// </summary>
        /// <value><c>true</c> if value; otherwise, <c>false</c>.</value>
        public bool Value { get; set; }
        #endregion
    }
}
