/*
 * Copies a settings item's name, order, enabled flag and hide flag into a presentation item, and
 * sets IsOrdMaxAmt only when the name equals Constants.KPI.OrdMaxCnt.
 */
using System.Linq;
using Utilities;

namespace Enterprise.Utils.ModelTransformers
{
    public class SettingsItemModelTransformer : ModelTransformer<App.SettingsItem, App.SettingsPresentationItem>
    {
        public override App.SettingsPresentationItem Transform(App.SettingsItem model)
        {
            return new App.SettingsPresentationItem
            {
                Name = model.Name,
                Order = model.Order,
                Enabled = model.Enabled,
                HideRow = model.HideRow,
                IsOrdMaxAmt = (model.Name == Constants.KPI.OrdMaxCnt)
            };
        }
    }
}
