/*
 * Holds a message list for display, where each MailObj raises change notifications for its read
 * and loading flags so that a bound view updates when they are toggled. Each flag has a negated
 * companion property, and each setter notifies both names so that bindings on either one stay in
 * step.
 */
using System;
using System.Collections.Generic;
using Utilities;
using DataService;
namespace Enterprise.Models
{
    public class MessagesPresentationModel : IModel, BaseModel
    {
        public class MailObj : NotifyPropertyChange
        {
            /// <summary>
            /// Plain auto-properties like this one raise no change notification; only IsRead and
            /// IsLoading do, so reassigning the others does not notify a bound view.
            /// </summary>
            public string Name { get; set; }
            public int EntID { get; set; }
            public string Subject { get; set; }
            public DateTime SendTime { get; set; }
            /// <summary>
            /// Nothing links this text to SendTime, so changing one leaves the other as it was.
            /// </summary>
            public string FormattedSendTime { get; set; }
            public bool Required { get; set; }
            public int FromEmpKey { get; set; }
            public int AboveStoreID { get; set; }

            bool isRead;
            public bool IsRead
            {
                get { return isRead; }
                set
                {
                    isRead = value;
                    OnPropertyChanged("IsRead");
                    // NotRead has no backing field, so without this second notification, views
                    // bound to it would keep showing the old value.
                    OnPropertyChanged("NotRead");
                }
            }
            public bool NotRead { get { return !IsRead; } }

            bool isLoading;
            public bool IsLoading
            {
                get { return isLoading; }
                set
                {
                    isLoading = value;
                    OnPropertyChanged("IsLoading");
                    OnPropertyChanged("NotLoading");
                }
            }
            public bool NotLoading { get { return !IsLoading; } }


        }

        public List<MailObj> Mails { get; set; }
        public int TotalRecords { get; set; }
        public int UnReadMails { get; set; }
        public string Message { get; set; }
        public bool Value { get; set; }
    }
}
