/*
 * Holds mail details shaped for a Xamarin.Forms screen: each MailObj carries a list of Employee
 * recipient rows. Compared with MessageDetailsModel, times shown to the user become strings, and
 * read and deleted flags gain ImageSource icons. Nullable times become plain DateTime, so a null
 * source time needs a substitute value when it is copied in.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using DataService;
namespace Enterprise.Models
{
    public class MessageDetailsPresentationModel : IModel, BaseModel
    {
        public class MailObj
        {
            public string Name { get; set; }
            public int EntID { get; set; }
            public bool IsRead { get; set; }
            public string Subject { get; set; }
            /// <summary>
            /// Text here, while Employee.SendTime stays a DateTime, so the two are filled in
            /// different ways.
            /// </summary>
            public string SendTime { get; set; }
            public bool Required { get; set; }
            public string Message { get; set; }
            public int FromEmpKey { get; set; }
            public int AboveStoreID { get; set; }
            public List<Employee> Employees { get; set; }
        }

        public class Employee
        {
            public int EntID { get; set; }
            public int AboveStoreID { get; set; }
            public int EmployeeMailKey { get; set; }
            public int ToEmpKey { get; set; }
            public string ToEmpName { get; set; }
            public int FromEmpKey { get; set; }
            public string FromEmpName { get; set; }
            public DateTime SendTime { get; set; }
            public bool IsRead { get; set; }
            public ImageSource IsReadIcon { get; set; }
            public string ReadTime { get; set; }
            public bool Required { get; set; }
            public bool IsDeleted { get; set; }
            public ImageSource IsDeletedIcon { get; set; }
            public string DeletedTime { get; set; }
            /// <summary>
            /// Non-nullable, unlike EmployeeMailType.DeferTime, so an unset source value has to be
            /// mapped to some DateTime before assignment.
            /// </summary>
            public DateTime DeferTime { get; set; }
            public int SyncStatus { get; set; }
            public DateTime EntSync { get; set; }
        }

        public List<MailObj> DataObj { get; set; }
        public string Message { get; set; }
        public bool Value { get; set; }
    }
}
