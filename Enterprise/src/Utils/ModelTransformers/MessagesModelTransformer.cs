/*
 * Builds the mail list for display: fills the presentation model from the source through
 * ReflectionHelper, then rebuilds Mails as MailObj items that each add the send time as text.
 */
using System.Globalization;
using System.Linq;
using Enterprise.Models;
using Utilities;

namespace Enterprise.Utils.ModelTransformers
{
    /// <summary>
    /// Mail list for display: the same fields, plus the send time as text.
    /// </summary>
    class MessagesModelTransformer : ModelTransformer<MessagesModel, MessagesPresentationModel>
    {
        public override MessagesPresentationModel Transform(MessagesModel model)
        {
            var presModel = new MessagesPresentationModel();

            ReflectionHelper.FillPropertyValuesFrom(model, presModel);
            // This replaces whatever the fill step put in Mails; a null Mails stays null.
            presModel.Mails = model.Mails?.Select(x =>
            {
                var mail = new MessagesPresentationModel.MailObj();
                ReflectionHelper.FillPropertyValuesFrom(x, mail);
                // "g" gives the short date and short time in the current culture.
                mail.FormattedSendTime = x.SendTime.ToString("g", CultureInfo.CurrentCulture);
                return mail;
            }).ToList();

            return presModel;
        }
    }
}
