// Part of the backend stand-in (see Program.cs): a small working replacement for the app's REST server.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace EnterpriseApi
{
    /// <summary>
    /// employee/...: the user's inbox and sent mail, mail details, read and delete marks, contacts
    /// and sending. The user is the employee users[].EmpKey. Inbox rows are keyed by their
    /// EmployeeMailKey and sent mails by their MailKey (the ranges never meet), so read, delete and
    /// details take whichever EntID the list gave. Reads, deletes and sent mail change the
    /// in-memory lists, so later answers show them.
    /// </summary>
    public static class Mailbox
    {
        /// <summary>GetMailsReq as posted; Email is not read (the user is the one signed in).</summary>
        public class MailsRequest
        {
            public int EntID { get; set; }
            public int CurrentPage { get; set; }
            public int PageSize { get; set; }

            /// <summary>A sent mail's SendTime as the list gave it (maybe with the device offset).</summary>
            public DateTimeOffset SendTime { get; set; }
        }

        public class RowTypesRequest
        {
            /// <summary>1 = labor types, 0 = employees.</summary>
            public int Type { get; set; }

            /// <summary>The chosen store IDs.</summary>
            public List<StoreId> IntTypeTable { get; set; } = new List<StoreId>();
        }

        public class StoreId
        {
            public int ID { get; set; }
        }

        public class InsertRequest
        {
            public NewMail Mail { get; set; } = new NewMail();
            public List<ContactRow> Rows { get; set; } = new List<ContactRow>();

            /// <summary>True: the rows are labor types; false: employees.</summary>
            public bool Type { get; set; }
        }

        public class NewMail
        {
            public string Subject { get; set; }
            public string Message { get; set; }
            public bool Required { get; set; }

            /// <summary>The date picked on the device (with or without its offset).</summary>
            public DateTimeOffset? DeferTime { get; set; }
        }

        /// <summary>A GetRowTypes row sent back: TableKey is an EmpKey or a labor-type key.</summary>
        public class ContactRow
        {
            public int AboveStoreID { get; set; }
            public int TableKey { get; set; }
        }

        public static void Map(WebApplication app, ApiData data)
        {
            Api.Map(app, data, "employee/GetUnReadMails", GetUnReadMails);
            Api.Map(app, data, "employee/GetInboxMails", GetInboxMails);
            Api.Map(app, data, "employee/GetMails", GetMails);
            Api.Map(app, data, "employee/GetInboxMailDetails", GetInboxMailDetails);
            Api.Map(app, data, "employee/GetMailDetails", GetMailDetails);
            Api.Map(app, data, "employee/MarkEmailAsRead", MarkEmailAsRead);
            Api.Map(app, data, "employee/DeleteMailByID", DeleteMailByID);
            Api.Map(app, data, "employee/GetRowTypes", GetRowTypes);
            Api.Map(app, data, "employee/InsertEmployeeMail", InsertEmployeeMail);
        }

        #region Lists

        /// <summary>
        /// The unread inbox count only (a MessagesModel with no mails).
        /// </summary>
        static object GetUnReadMails(ApiRequest request)
        {
            return new
            {
                Value = true,
                Success = true,
                Message = "OK",
                Mails = new object[0],
                TotalRecords = 0,
                UnReadMails = UnreadCount(request)
            };
        }

        /// <summary>
        /// The user's inbox rows, newest first, paged; EntID = the row key, Name = the sender.
        /// </summary>
        static object GetInboxMails(ApiRequest request)
        {
            var data = request.Data;
            var rows = Inbox(data, request.User.EmpKey)
                .OrderByDescending(x => x.Mail.SendTime).ThenByDescending(x => x.Row.EmployeeMailKey)
                .ToList();
            return Page(request, rows, x => ListEntry(data, x.Mail, x.Row.EmployeeMailKey, NameOf(data, x.Mail.FromEmpKey), x.Row.IsRead));
        }

        /// <summary>
        /// The mails the user sent and did not delete, newest first, paged; EntID = the mail key,
        /// Name = the recipients. A sent mail counts as read by its sender.
        /// </summary>
        static object GetMails(ApiRequest request)
        {
            var data = request.Data;
            var mails = data.Mails.Where(m => m.FromEmpKey == request.User.EmpKey && !m.DeletedBySender)
                .OrderByDescending(m => m.SendTime).ThenByDescending(m => m.MailKey)
                .ToList();
            return Page(request, mails, m => ListEntry(data, m, m.MailKey, string.Join(", ", m.Recipients.Select(r => NameOf(data, r.ToEmpKey))), true));
        }

        /// <summary>
        /// One page (CurrentPage 1 up; PageSize 0 = all) of a sorted list as a MessagesModel, with
        /// the total before paging and the user's unread inbox count.
        /// </summary>
        static object Page<T>(ApiRequest request, List<T> rows, Func<T, object> entry)
        {
            var body = request.Body<MailsRequest>();
            var size = body.PageSize > 0 ? body.PageSize : rows.Count;
            var skip = (Math.Max(body.CurrentPage, 1) - 1) * size;
            return new
            {
                Value = true,
                Success = true,
                Message = "OK",
                Mails = rows.Skip(skip).Take(size).Select(entry).ToList(),
                TotalRecords = rows.Count,
                UnReadMails = UnreadCount(request)
            };
        }

        static object ListEntry(ApiData data, Mail mail, int entId, string name, bool isRead)
        {
            return new
            {
                Name = name,
                EntID = entId,
                IsRead = isRead,
                mail.Subject,
                mail.SendTime,
                mail.Required,
                mail.FromEmpKey,
                AboveStoreID = StoreOf(data, mail.FromEmpKey)
            };
        }

        #endregion

        #region Details

        /// <summary>
        /// An inbox mail by the user's row key: the mail, its sender and all its recipients.
        /// </summary>
        static object GetInboxMailDetails(ApiRequest request)
        {
            var data = request.Data;
            var id = request.Body<MailsRequest>().EntID;
            var mail = data.Mails.FirstOrDefault(m => m.Recipients.Any(r => r.EmployeeMailKey == id && r.ToEmpKey == request.User.EmpKey));
            if (mail == null)
            {
                return NotFound();
            }
            return Details(data, mail, id, mail.Recipients.First(r => r.EmployeeMailKey == id).IsRead);
        }

        /// <summary>
        /// A mail the user sent, by its SendTime to the second (an offset, if sent, is converted
        /// to the server's local time, in which mail times are kept).
        /// </summary>
        static object GetMailDetails(ApiRequest request)
        {
            var data = request.Data;
            var sendTime = request.Body<MailsRequest>().SendTime.LocalDateTime;
            var mail = data.Mails
                .Where(m => m.FromEmpKey == request.User.EmpKey && !m.DeletedBySender && Math.Abs((m.SendTime - sendTime).TotalSeconds) < 1)
                .OrderByDescending(m => m.MailKey)
                .FirstOrDefault();
            if (mail == null)
            {
                return NotFound();
            }
            return Details(data, mail, mail.MailKey, true);
        }

        /// <summary>
        /// A MessageDetailsModel: the mail in DataObj[0] (Name = the sender) with one Employees
        /// entry per recipient. SendTime, DeferTime and EntSync are never null there, because the
        /// app's display type can't hold null.
        /// </summary>
        static object Details(ApiData data, Mail mail, int entId, bool isRead)
        {
            var sender = NameOf(data, mail.FromEmpKey);
            var employees = mail.Recipients.Select(r => new
            {
                EntID = r.EmployeeMailKey,
                AboveStoreID = StoreOf(data, r.ToEmpKey),
                r.EmployeeMailKey,
                r.ToEmpKey,
                ToEmpName = NameOf(data, r.ToEmpKey),
                mail.FromEmpKey,
                FromEmpName = sender,
                mail.SendTime,
                mail.Subject,
                mail.Message,
                r.IsRead,
                r.ReadTime,
                mail.Required,
                r.IsDeleted,
                r.DeletedTime,
                mail.DeferTime,
                SyncStatus = 0,
                EntSync = r.DeletedTime ?? r.ReadTime ?? mail.SendTime
            }).ToList();

            return new
            {
                Value = true,
                Success = true,
                Message = "OK",
                DataObj = new[]
                {
                    new
                    {
                        Name = sender,
                        EntID = entId,
                        IsRead = isRead,
                        mail.Subject,
                        mail.SendTime,
                        mail.Required,
                        mail.Message,
                        Employees = employees,
                        mail.FromEmpKey,
                        AboveStoreID = StoreOf(data, mail.FromEmpKey)
                    }
                }
            };
        }

        static object NotFound()
        {
            return new { Value = false, Success = false, Message = "Mail not found", DataObj = new object[0] };
        }

        #endregion

        #region Read and delete

        /// <summary>
        /// Marks the user's inbox row read (now). Any other ID changes nothing; the answer is
        /// Value true either way (the app ignores it).
        /// </summary>
        static object MarkEmailAsRead(ApiRequest request)
        {
            var row = UserRow(request);
            if (row != null && !row.IsRead)
            {
                row.IsRead = true;
                row.ReadTime = ApiData.Now;
            }
            return Done();
        }

        /// <summary>
        /// Deletes the user's inbox row (now), or else the user's sent mail with that key (for the
        /// sender only; recipients keep it).
        /// </summary>
        static object DeleteMailByID(ApiRequest request)
        {
            var row = UserRow(request);
            if (row != null)
            {
                if (!row.IsDeleted)
                {
                    row.IsDeleted = true;
                    row.DeletedTime = ApiData.Now;
                }
                return Done();
            }

            var id = request.Body<MailsRequest>().EntID;
            var mail = request.Data.Mails.FirstOrDefault(m => m.MailKey == id && m.FromEmpKey == request.User.EmpKey);
            if (mail != null)
            {
                mail.DeletedBySender = true;
            }
            return Done();
        }

        /// <summary>The user's inbox row with the posted EntID, or null.</summary>
        static MailRecipient UserRow(ApiRequest request)
        {
            var id = request.Body<MailsRequest>().EntID;
            return request.Data.Mails.SelectMany(m => m.Recipients)
                .FirstOrDefault(r => r.EmployeeMailKey == id && r.ToEmpKey == request.User.EmpKey);
        }

        static object Done()
        {
            return new { Value = true, Success = true, Message = "OK" };
        }

        #endregion

        #region Compose

        /// <summary>
        /// The contacts of the chosen stores (only the user's own, in the order chosen): Type 1 =
        /// one row per store and labor type (the store name is added when several stores are
        /// chosen, so the rows can be told apart), otherwise one row per employee.
        /// </summary>
        static object GetRowTypes(ApiRequest request)
        {
            var data = request.Data;
            var body = request.Body<RowTypesRequest>();
            var own = data.StoresOf(request.User);
            var stores = body.IntTypeTable.Select(t => own.FirstOrDefault(s => s.ID == t.ID)).Where(s => s != null).Distinct().ToList();

            var rows = body.Type == 1
                ? stores.SelectMany(s => data.LaborTypes.Where(l => l.StoreID == s.ID).Select(l => new
                {
                    AboveStoreID = s.ID,
                    TableKey = l.Key,
                    Name = stores.Count > 1 ? l.Name + " (" + s.Name + ")" : l.Name
                }))
                : stores.SelectMany(s => data.Employees.Where(e => e.StoreID == s.ID).Select(e => new
                {
                    AboveStoreID = s.ID,
                    TableKey = e.EmpKey,
                    e.Name
                }));

            return new { Value = true, Success = true, Message = "OK", DataObj = rows.ToList() };
        }

        /// <summary>
        /// Sends a mail from the user: the recipients are the chosen employees, or every employee
        /// holding a chosen labor type at its store (stores of the user only). SendTime is now,
        /// DeferTime the picked date. Answers a SyncRecordsModel with one INSERT per recipient.
        /// </summary>
        static object InsertEmployeeMail(ApiRequest request)
        {
            var data = request.Data;
            var body = request.Body<InsertRequest>();
            var own = data.StoresOf(request.User).Select(s => s.ID).ToList();
            var recipients = body.Rows
                .SelectMany(r => body.Type
                    ? data.Employees.Where(e => e.StoreID == r.AboveStoreID && e.LaborTypes.Contains(r.TableKey))
                    : data.Employees.Where(e => e.EmpKey == r.TableKey))
                .Where(e => own.Contains(e.StoreID))
                .Distinct()
                .ToList();
            if (recipients.Count == 0)
            {
                return new { Value = false, Success = false, Message = "No recipients", DataObj = new object[0] };
            }

            // The app opens a sent mail by its SendTime (to the second), so a second mail sent
            // within the same second is stamped a second later.
            var sendTime = ApiData.Now;
            while (data.Mails.Any(m => m.FromEmpKey == request.User.EmpKey && m.SendTime == sendTime))
            {
                sendTime = sendTime.AddSeconds(1);
            }

            var nextRowKey = data.Mails.SelectMany(m => m.Recipients).Select(r => r.EmployeeMailKey).DefaultIfEmpty(5000).Max() + 1;
            var mail = new Mail
            {
                MailKey = data.Mails.Select(m => m.MailKey).DefaultIfEmpty(0).Max() + 1,
                FromEmpKey = request.User.EmpKey,
                Subject = body.Mail.Subject ?? "",
                Message = body.Mail.Message ?? "",
                Required = body.Mail.Required,
                SendTime = sendTime,
                DeferTime = body.Mail.DeferTime?.Date ?? ApiData.Now.Date,
                Recipients = recipients.Select((e, i) => new MailRecipient { EmployeeMailKey = nextRowKey + i, ToEmpKey = e.EmpKey }).ToList()
            };
            data.Mails.Add(mail);

            return new
            {
                Value = true,
                Success = true,
                Message = "Mail has been sent",
                DataObj = mail.Recipients.Select(r => new
                {
                    EntID = r.EmployeeMailKey,
                    EntKey = mail.MailKey,
                    Operation = "INSERT",
                    StoreID = StoreOf(data, r.ToEmpKey),
                    TableKey = r.EmployeeMailKey,
                    TableName = "EmployeeMail"
                }).ToList()
            };
        }

        #endregion

        #region Shared

        /// <summary>
        /// The employee's inbox: rows not deleted, of mails whose DeferTime has come.
        /// </summary>
        static IEnumerable<(Mail Mail, MailRecipient Row)> Inbox(ApiData data, int empKey)
        {
            var now = ApiData.Now;
            return data.Mails.Where(m => m.DeferTime <= now)
                .SelectMany(m => m.Recipients.Where(r => r.ToEmpKey == empKey && !r.IsDeleted).Select(r => (m, r)));
        }

        static int UnreadCount(ApiRequest request)
        {
            return Inbox(request.Data, request.User.EmpKey).Count(x => !x.Row.IsRead);
        }

        static string NameOf(ApiData data, int empKey)
        {
            return data.Employee(empKey)?.Name ?? "";
        }

        static int StoreOf(ApiData data, int empKey)
        {
            return data.Employee(empKey)?.StoreID ?? 0;
        }

        #endregion
    }
}
