/*
 * Turns mail details into display form at two levels. Transform fills the top model and each mail
 * from their sources, then replaces the mail's send time with text. GetEmployee does the same for
 * each recipient: nullable times get a DateTime.MinValue or empty-text default, and the read and
 * deleted icon files are chosen from the two flags. FormatTime is the one text format for every
 * displayed time.
 */
using System;
using System.Globalization;
using System.Linq;
using Enterprise.Models;
using Utilities;
using Xamarin.Forms;

namespace Enterprise.Utils.ModelTransformers
{
    /// <summary>
    /// Mail details for display: times become text (empty when not set), and each recipient gets
    /// read and deleted icons.
    /// </summary>
    class MessageDetailsModelTransformer : ModelTransformer<MessageDetailsModel, MessageDetailsPresentationModel>
    {
        /// <summary>
        /// A null DataObj gives a null DataObj on the result. A mail whose Employees is null keeps
        /// Employees null.
        /// </summary>
        public override MessageDetailsPresentationModel Transform(MessageDetailsModel model)
        {
            var presModel = new MessageDetailsPresentationModel();

            ReflectionHelper.FillPropertyValuesFrom(model, presModel);
            presModel.DataObj = model.DataObj?.Select(x =>
            {
                var mail = new MessageDetailsPresentationModel.MailObj();
                // The copy runs first so that the explicit SendTime and Employees below override
                // whatever it set.
                ReflectionHelper.FillPropertyValuesFrom(x, mail);
                mail.SendTime = FormatTime(x.SendTime);
                mail.Employees = x.Employees?.Select(GetEmployee).ToList();
                return mail;
            }).ToList();

            return presModel;
        }

        /// <summary>
        /// Called once per recipient, through the method group in Transform.
        /// </summary>
        MessageDetailsPresentationModel.Employee GetEmployee(MessageDetailsModel.EmployeeMailType model)
        {
            var employee = new MessageDetailsPresentationModel.Employee();

            ReflectionHelper.FillPropertyValuesFrom(model, employee);
            // Null times become DateTime.MinValue, or empty text.
            employee.SendTime = model.SendTime ?? DateTime.MinValue;
            employee.DeferTime = model.DeferTime ?? DateTime.MinValue;
            employee.EntSync = model.EntSync ?? DateTime.MinValue;
            // Read and deleted times are shown as text, so an unset one shows as nothing rather
            // than as DateTime.MinValue.
            employee.ReadTime = model.ReadTime.HasValue ? FormatTime(model.ReadTime.Value) : "";
            employee.DeletedTime = model.DeletedTime.HasValue ? FormatTime(model.DeletedTime.Value) : "";
            // Only the file name depends on the flag, so both states always get an icon.
            employee.IsReadIcon = ImageSource.FromFile(model.IsRead ? "read.png" : "unread.png");
            employee.IsDeletedIcon = ImageSource.FromFile(model.IsDeleted ? "deleted.png" : "notdeleted.png");

            return employee;
        }

        static string FormatTime(DateTime time)
        {
            // "g" is the culture's short date followed by its short time, with no seconds.
            return time.ToString("g", CultureInfo.CurrentCulture);
        }
    }
}
